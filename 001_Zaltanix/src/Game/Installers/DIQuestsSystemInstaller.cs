/*
 * Registers the quest feature: factories build Quest and QuestGroup objects, warehouses hold them
 * behind IWarehouse, and one QuestsSystem is created at install time.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zenject;

namespace Zaltanix.Game.Installers
{
    public class DIQuestsSystemInstaller : MonoInstaller
    {
        public override void InstallBindings() {
            // The factory takes a static and a dynamic model as Create arguments and passes them
            // to the new object along with injected dependencies.
            Container.BindFactory<QuestStaticModel, QuestDynamicModel, Quest, Quest.Factory>();
            Container.BindFactory<QuestGroupStaticModel, QuestGroupDynamicModel, QuestGroup, QuestGroup.Factory>();

            Container.Bind<IWarehouse<Quest>>().To<QuestsWarehouse>().AsSingle();
            Container.Bind<QuestsWarehouse>().AsSingle();

            Container.Bind<IWarehouse<QuestGroup>>().To<QuestsGroupsWarehouse>().AsSingle();
            Container.Bind<QuestsGroupsWarehouse>().AsSingle();

            Container.Bind<QuestsSystem>().AsSingle().NonLazy();
        }
    }
}
