using Zaltanix.Frameworks.Clans.Systems;
using zaltanix.coreserver.calls.chat;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The bindings that the chat's scene holds beside DIChatInstaller: the clan system it asks
    /// for the player's clan, and the server calls that keep the chat's history.
    /// </summary>
    public class ChatSceneInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<ClanSystem>().AsSingle();
            Container.BindFactory<CallAddMessage, CallAddMessage.Factory>().NonLazy();
            Container.BindFactory<CallGetHistory, CallGetHistory.Factory>().NonLazy();
        }
    }
}
