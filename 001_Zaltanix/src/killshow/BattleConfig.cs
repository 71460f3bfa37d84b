using System.Collections.Generic;
using zaltanix.killshow.api.static_data.model;

namespace zaltanix.killshow
{
    /// <summary>
    /// What the next or current battle is (scene, game mode, lobby), the players' data the server
    /// sent for it, and the local player's results so far.
    /// </summary>
    public class BattleConfig
    {
        public enum eDataStatus
        {
            NONE,
            WAITING,
            SUCCESS,
            FAIL
        }

        public string sceneName;
        public string gameModeId;
        public GameModeStaticModel gameMode;
        public LobbyStaticModel lobby;

        /// <summary>
        /// Realtime when matchmaking began, then the seconds it took.
        /// </summary>
        public float waitTime;
        /// <summary>
        /// Game time when the player asked for the battle.
        /// </summary>
        public float startMatchTime;

        public eDataStatus battleStartDataReceived;
        public Dictionary<string, BattlePlayerModel> battlePlayers = new Dictionary<string, BattlePlayerModel>();

        public int kills;
        public float damagePoints;
        public int stuns;
        /// <summary>
        /// The local team's place, 1 for the winner; 0 until known.
        /// </summary>
        public int position;

        public void Clear()
        {
            sceneName = null;
            gameModeId = null;
            gameMode = null;
            lobby = null;
            waitTime = 0f;
            startMatchTime = 0f;
            battleStartDataReceived = eDataStatus.NONE;
            battlePlayers.Clear();
            kills = 0;
            damagePoints = 0f;
            stuns = 0;
            position = 0;
        }
    }
}
