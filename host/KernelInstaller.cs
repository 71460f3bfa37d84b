using Zaltanix.Kernel;
using Zaltanix.Messaging;
using zaltanix.json;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The bindings of the kernel's prefab in the boot scene: the kernel with its restart manager,
    /// the game's message bus and its JSON system.
    /// </summary>
    public class KernelInstaller : MonoInstaller
    {
        public zaltanix.kernel.Kernel kernel;
        public zaltanix.kernel.RestartManager restartManager;

        public override void InstallBindings()
        {
            Container.Bind<zaltanix.kernel.Kernel>().FromInstance(kernel).AsSingle();
            Container.Bind<zaltanix.kernel.RestartManager>().FromInstance(restartManager).AsSingle();
            Container.BindAllInterfacesAndSelf<MessageBus>().To<MessageBus>().AsSingle();
            Container.BindAllInterfacesAndSelf<JsonSystem>().To<JsonSystem>().AsSingle();
        }
    }
}
