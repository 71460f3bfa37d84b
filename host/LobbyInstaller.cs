using zaltanix.chests;
using zaltanix.killshow;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The lobby's bindings beside the game scene's and DIGameInstaller's: the chests' system, the
    /// flying resources' object and the server calls of the lobby's screens.
    /// </summary>
    public class LobbyInstaller : MonoInstaller
    {
        public FlyingResourcesController flyingResourcesController;

        public override void InstallBindings()
        {
            Container.Bind<ChestSystem>().AsSingle();
            Container.Bind<FlyingResourcesController>().FromInstance(flyingResourcesController).AsSingle();

            Container.Bind<CallCardLevelUp>();
            Container.Bind<CallCharacterLevelUp>();
            Container.Bind<CallUpdateArsenal>();
            Container.Bind<CallIncrementalFlashSalesPurchase>();
            Container.Bind<CallIncrementalFlashSalesRefresh>();
        }
    }
}
