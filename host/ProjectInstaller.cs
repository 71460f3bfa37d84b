using zaltanix.corebase;
using zaltanix.killshow;
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.Frameworks.MVC;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The bindings beside DIGameInstaller in the project context: the pooled controllers, which
    /// the boot initializes once, the realtime network's connection, which outlives the scenes,
    /// and what the local player's data asks for (the chests it builds, the season rewards its
    /// seasons look up).
    /// </summary>
    public class ProjectInstaller : MonoInstaller
    {
        public PooledByTypeController pooledByTypeController;
        public RealtimeNetworkController realtimeNetworkController;

        public override void InstallBindings()
        {
            Container.Bind<PooledByTypeController>().FromInstance(pooledByTypeController).AsSingle();
            Container.Bind<RealtimeNetworkController>().FromInstance(realtimeNetworkController).AsSingle();
            Container.BindFactory<ChestModel, ChestFactory>();
            Container.BindAllInterfacesAndSelf<SeasonRewardsWarehouse>().To<SeasonRewardsWarehouse>().AsSingle();
        }
    }
}
