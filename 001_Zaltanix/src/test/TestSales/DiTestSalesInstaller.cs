/*
 * Zenject setup for sales tests that use an extended sale record. CustomGameDynamicModel fills the
 * sale slot of the generic dynamic model with CustomSaleDynamicModel, and CustomSale copies the
 * extra newField out of it. The installer binds the sale factory to CustomSale, so every sale
 * created through that factory reads the field.
 */
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using Zaltanix.Game;
using Zaltanix.Messaging;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.inapp;
using Zenject;

namespace Zaltanix.Test.TestSales
{
    /// <summary>
    /// The type arguments fix the record type for each kind of player data the model stores;
    /// because the sale slot is CustomSaleDynamicModel, sale records carry newField.
    /// </summary>
    public class CustomGameDynamicModel : global::zaltanix.corebase.GameDynamicModel<
        global::zaltanix.corebase.PlayerDynamicModel,
        global::zaltanix.core.model.character.CharacterDynamicModel,
        global::zaltanix.corebase.ItemDynamicModel,
        global::zaltanix.buildings.BuildingDynamicModel,
        global::zaltanix.corebase.InventoryDynamicModel,
        global::Zaltanix.Core.Game.Base.Model.Progress.ProgressDynamicModel,
        global::Zaltanix.Core.Game.Base.Model.Quests.QuestDynamicModel,
        global::Zaltanix.Core.Game.Base.Model.Quests.QuestGroupDynamicModel,
        StatisticsDynamicModel,
        global::Zaltanix.Core.Game.Base.Model.Inbox.InBoxModel,
        CustomSaleDynamicModel,
        global::Zaltanix.Core.Game.Base.Model.IncrementalSales.IncrementalSaleDynamicModel,
        zaltanix.coreserver.friends.FriendModel,
        zaltanix.coreserver.friends.SuggestedFriendsModel>
    {
        public CustomGameDynamicModel()
        {
        }
    }

    public class CustomSaleDynamicModel : SaleDynamicModel
    {
        public string newField;
    }

    public class CustomSale : Sale
    {
        public string newField;

        /// <summary>
        /// Base association runs first. The cast expects a CustomSaleDynamicModel; any other type
        /// makes it null, and reading newField then throws a NullReferenceException.
        /// </summary>
        public override void AssociateWith(SaleDynamicModel data)
        {
            base.AssociateWith(data);
            var customSaleDynamicModel = data as CustomSaleDynamicModel;
            newField = customSaleDynamicModel.newField;
        }
    }

    public class DiTestSalesInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            this.Container.Bind<IMessageBus>().To<MessageBus>().AsSingle();
            // Bound under localplayer, so named injections of the player's dynamic model get this
            // single instance.
            base.Container.BindAllInterfacesAndSelf<CustomGameDynamicModel>()
                .WithId("localplayer").To<CustomGameDynamicModel>().AsSingle();
            base.Container.BindAllInterfacesAndSelf<GameStaticModel>().To<GameStaticModel>().AsSingle();
            base.Container.BindAllInterfacesAndSelf<SalesSystem>().To<SalesSystem>().AsSingle();
            base.Container.BindAllInterfacesAndSelf<SalesWarehouse>().To<SalesWarehouse>().AsSingle();
            // NonLazy creates the CallFactory when the container is built rather than on first
            // request.
            base.Container.Bind<CallFactory>().AsSingle().NonLazy();
            Container.BindFactory<CallPurchaseSale, CallPurchaseSale.Factory>();
            Container.BindFactory<CallUserRegister, CallUserRegister.Factory>();
            // Every ISale created through SaleFactory is a CustomSale.
            Container.BindFactory<ISale, SaleFactory>().To<CustomSale>();
        }
    }
}
