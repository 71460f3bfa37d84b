using zaltanix.chests;
using zaltanix.killshow;
using zaltanix.ranking;
using Zaltanix.Core.Game.Base.Warehouses;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The lobby's bindings beside the game scene's: the card, character and flash sale warehouses
    /// of the player's KillShow data, the chests' system, the players' ranking, the flying
    /// resources' object, the lobby's settings and the server calls of the lobby's screens.
    /// </summary>
    public class LobbyInstaller : MonoInstaller
    {
        public GameDynamicModel gameDynamicModel;
        public LobbySettings lobbySettings;
        public FlyingResourcesController flyingResourcesController;

        public override void InstallBindings()
        {
            Container.Bind<CardWarehouse>().FromInstance(gameDynamicModel.cardWarehouse).AsSingle();
            Container.Bind<zaltanix.killshow.CharacterWarehouse>().FromInstance(gameDynamicModel.characterWarehouse).AsSingle();
            Container.Bind<IWarehouse<IncrementalFlashSaleModel>>().FromInstance(gameDynamicModel.incrementalFlashSalesWarehouse).AsCached();
            Container.Bind<IncrementalFlashSalesWarehouse>().FromInstance(gameDynamicModel.incrementalFlashSalesWarehouse).AsCached();
            Container.Bind<LobbySettings>().FromInstance(lobbySettings).AsSingle();
            Container.Bind<ChestSystem>().AsSingle();
            Container.Bind<IRankingController>().To<PlayerRankingController>().FromResolve();
            Container.Bind<PlayerRankingController>().AsSingle().NonLazy();
            Container.Bind<FlyingResourcesController>().FromInstance(flyingResourcesController).AsSingle();

            Container.Bind<CallCardLevelUp>();
            Container.Bind<CallCharacterLevelUp>();
            Container.Bind<CallUpdateArsenal>();
            Container.Bind<CallIncrementalFlashSalesPurchase>();
            Container.Bind<CallIncrementalFlashSalesRefresh>();
        }
    }
}
