/*
 * Binds the static game model, a dynamic model under the id localplayer, and the progress
 * warehouse as singletons, which the statistics tests inject by those types and id.
 */
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Game;
using Zaltanix.Game.Warehouses;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Test.Statistics {
    public class DITestStatisticsInstaller : MonoInstaller {
        public override void InstallBindings() {
            Container.Bind<IGameStaticModel>().To<GameStaticModel>().AsSingle();
			// Consumers must ask with Id localplayer; an injection without that id will not match
			// this binding.
			Container.Bind<IGameDynamicModel>().WithId("localplayer").To<GameDynamicModel>().AsSingle();

            Container.Bind<IWarehouse<Progress>>().To<ProgressWarehouse>().AsSingle();
        }
    }
}
