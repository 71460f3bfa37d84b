using zaltanix.killshow;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// What the tutorial's scene binds beside the battle's installer: the lobby's settings and the
    /// local player's characters.
    /// </summary>
    public class TutorialInstaller : MonoInstaller
    {
        public LobbySettings lobbySettings;
        public GameDynamicModel gameDynamicModel;

        public override void InstallBindings()
        {
            Container.Bind<LobbySettings>().FromInstance(lobbySettings).AsSingle();
            Container.Bind<CharacterWarehouse>().FromInstance(gameDynamicModel.characterWarehouse).AsSingle();
        }
    }
}
