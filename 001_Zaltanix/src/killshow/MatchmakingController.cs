using ExitGames.Client.Photon;
using UnityEngine;
using zaltanix.kernel;
using zaltanix.ui;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Finds the local player a battle: the screen it is on (matchmakingStep), the room it looks
    /// for (CreateRoomOptions) and, through waitMatchamakingHandler, the connection that gets it
    /// into one.
    /// </summary>
    public class MatchmakingController : MonoBehaviour
    {
        public enum eMatchmakingStep
        {
            NONE,
            MATCHMAKING_WAIT_POPUP,
            ENTERING_ROOM,
            LOBBY_MENU,
            SELECT_CHARACTER_MENU,
            BATTLE_LOADING_MENU,
            GAMEPLAY
        }

        [Inject]
        public BattleConfig battleConfig { get; private set; }
        [Inject]
        public GameStaticModel gameStaticModel { get; private set; }
        [Inject(Id = "localplayer")]
        public GameDynamicModel gameDynamicModel { get; private set; }
        [Inject]
        public RealtimeNetworkController realtimeNetworkController { get; private set; }
        [Inject]
        public LobbySystem lobbySystem { get; private set; }
        [Inject]
        public MasterClientSystem masterClientSystem { get; private set; }
        [Inject]
        public GameController gameController { get; private set; }
        [Inject]
        public BattleController battleController { get; private set; }
        [Inject]
        public Kernel kernel { get; private set; }
        [Inject]
        public FMODAudioSystem fmodAudioSystem { get; private set; }
        [Inject]
        public MenuController menuController { get; private set; }
        [Inject]
        public MenuProvider menuProvider { get; private set; }

        /// <summary>
        /// The game mode of the battles the play button looks for.
        /// </summary>
        public string gameModeId = "Team2v2v2";

        public eMatchmakingStep matchmakingStep;
        public bool isTryingToReconnect;
        public int handleDisconnectStep;

        public WaitMatchmakingHandler waitMatchamakingHandler { get; private set; }

        public MatchmakingController()
        {
            waitMatchamakingHandler = new WaitMatchmakingHandler(this);
        }

        /// <summary>
        /// The room the local player would make: as big as the game mode, listed in the
        /// matchmaking's lobby with the properties that the lobby filters compare: C0 the game
        /// mode, C1 the arena of the player's elo, C2 its level, C3 1 for a high ping, C4 0.
        /// </summary>
        public RoomOptions CreateRoomOptions(MatchmakingStaticModel matchmakingStaticModel, out TypedLobby typedLobby)
        {
            typedLobby = new TypedLobby(matchmakingStaticModel.lobby_name, LobbyType.SqlLobby);
            int gameModeIndex = 0;
            foreach (string id in gameStaticModel.GameModes)
            {
                if (id == battleConfig.gameModeId)
                {
                    break;
                }
                gameModeIndex++;
            }
            var mainCharacter = (CharacterDynamicModel)gameDynamicModel.GetMainCharacter();
            int elo = mainCharacter != null ? mainCharacter.elo : 0;
            int level = mainCharacter != null ? mainCharacter.level : 0;
            var arena = gameStaticModel.GetArenaByElo(elo);
            return new RoomOptions
            {
                MaxPlayers = (byte)battleConfig.gameMode.maxPlayers,
                CustomRoomProperties = new Hashtable
                {
                    { "C0", gameModeIndex },
                    { "C1", arena != null ? gameStaticModel.GetArenaIndex(arena) : 0 },
                    { "C2", level },
                    { "C3", realtimeNetworkController.model.isHighPingUser ? 1 : 0 },
                    { "C4", 0 }
                }
            };
        }
    }
}
