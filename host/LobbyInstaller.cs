using zaltanix.chests;
using zaltanix.inapp;
using zaltanix.killshow;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The lobby's bindings beside the game scene's: the card and character warehouses of the
    /// player's KillShow data, the chests' and the shop's systems, the lobby's settings and the
    /// server calls of the lobby's screens.
    /// </summary>
    public class LobbyInstaller : MonoInstaller
    {
        public GameDynamicModel gameDynamicModel;
        public LobbySettings lobbySettings;

        public override void InstallBindings()
        {
            Container.Bind<CardWarehouse>().FromInstance(gameDynamicModel.cardWarehouse).AsSingle();
            Container.Bind<zaltanix.killshow.CharacterWarehouse>().FromInstance(gameDynamicModel.characterWarehouse).AsSingle();
            Container.Bind<LobbySettings>().FromInstance(lobbySettings).AsSingle();
            Container.Bind<ChestSystem>().AsSingle();
            Container.BindAllInterfacesAndSelf<InGameSystem>().To<InGameSystem>().AsSingle();

            Container.Bind<CallCardLevelUp>();
            Container.Bind<CallCharacterLevelUp>();
            Container.Bind<CallUpdateArsenal>();
        }
    }
}
