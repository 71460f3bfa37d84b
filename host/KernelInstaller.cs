using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The bindings of the kernel's prefab in the boot scene: the game's message bus.
    /// </summary>
    public class KernelInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindAllInterfacesAndSelf<MessageBus>().To<MessageBus>().AsSingle();
        }
    }
}
