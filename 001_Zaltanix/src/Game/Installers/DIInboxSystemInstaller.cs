/*
 * Registers CoreInBoxSystem as one shared instance, created as soon as the container is built.
 */
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Messaging;
using Zenject;

namespace Zaltanix.Game.Installers
{
    public class DIInboxSystemInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<CoreInBoxSystem>().AsSingle().NonLazy();
        }
    }
}
