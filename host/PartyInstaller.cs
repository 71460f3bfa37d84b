using zaltanix.killshow;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The party's binding in a scene that holds both the chat and the lobby: the controller of
    /// the chat's commands, which listens to them from its Initialize.
    /// </summary>
    public class PartyInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindAllInterfacesAndSelf<ChatCommandController>().To<ChatCommandController>().AsSingle();
        }
    }
}
