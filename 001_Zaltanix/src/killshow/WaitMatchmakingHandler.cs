using System.Collections;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;
using zaltanix.ui;

namespace zaltanix.killshow
{
    /// <summary>
    /// Takes the local player into a battle's room and out of it. Connect readies the battle
    /// (the matchmaking's game mode, the lobby), connects, and joins a random room that passes the
    /// matchmaking's filters, or makes one, and loads the room's lobby; the room's LobbySystem goes
    /// on from there.
    /// </summary>
    public class WaitMatchmakingHandler
    {
        private readonly MatchmakingController _controller;

        public WaitMatchmakingHandler(MatchmakingController controller)
        {
            _controller = controller;
        }

        public void Connect()
        {
            BattleConfig battleConfig = _controller.battleConfig;
            battleConfig.Clear();
            battleConfig.gameModeId = _controller.gameModeId;
            battleConfig.gameMode = _controller.gameStaticModel.GetGameMode(battleConfig.gameModeId);
            battleConfig.lobby = _controller.gameStaticModel.GetLobby(false);
            battleConfig.waitTime = Time.realtimeSinceStartup;
            battleConfig.startMatchTime = Time.time;
            _controller.matchmakingStep = MatchmakingController.eMatchmakingStep.MATCHMAKING_WAIT_POPUP;
            _controller.StartCoroutine(ConnectAndJoin());
        }

        /// <summary>
        /// Joins with the battle already set up, as a test scene does.
        /// </summary>
        public void PreviewConnect()
        {
            _controller.StartCoroutine(ConnectAndJoin());
        }

        public void Disconnect()
        {
            RealtimeNetworkController realtime = _controller.realtimeNetworkController;
            if (realtime.model.state != RealtimeNetworkModel.EState.DISCONNECTED)
            {
                realtime.Disconnect();
            }
        }

        /// <summary>
        /// Leaves matchmaking: the player is on no matchmaking screen any more.
        /// </summary>
        public void DisconnectAndUpdateStatus()
        {
            Disconnect();
            _controller.matchmakingStep = MatchmakingController.eMatchmakingStep.NONE;
        }

        /// <summary>
        /// Leaves even a battle under way, whose host logic stops.
        /// </summary>
        public void ForceDisconnect()
        {
            if (_controller.masterClientSystem.isEnabled)
            {
                _controller.masterClientSystem.Disable();
            }
            DisconnectAndUpdateStatus();
        }

        /// <summary>
        /// From the matchmaking's wait to the room's lobby: the local player has loaded the lobby,
        /// whose menu shows (and closes the wait popup).
        /// </summary>
        public void LoadLobby()
        {
            _controller.lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.LOBBY_LOADED);
            _controller.menuProvider.GetMenuNow<BasicMenu>("LobbyMenu").Show();
        }

        private IEnumerator ConnectAndJoin()
        {
            BattleConfig battleConfig = _controller.battleConfig;
            RealtimeNetworkController realtime = _controller.realtimeNetworkController;
            PhotonNetwork.offlineMode = battleConfig.gameMode != null && !battleConfig.gameMode.is_online;
            PhotonNetwork.isMessageQueueRunning = true;
            realtime.Connect();
            while (realtime.model.state == RealtimeNetworkModel.EState.CONNECTING)
            {
                yield return null;
            }
            if (realtime.model.state == RealtimeNetworkModel.EState.DISCONNECTED)
            {
                _controller.matchmakingStep = MatchmakingController.eMatchmakingStep.NONE;
                yield break;
            }

            _controller.matchmakingStep = MatchmakingController.eMatchmakingStep.ENTERING_ROOM;
            MatchmakingStaticModel matchmaking = _controller.gameStaticModel.GetMatchmaking("default");
            TypedLobby typedLobby;
            RoomOptions roomOptions = _controller.CreateRoomOptions(matchmaking, out typedLobby);
            Hashtable properties = roomOptions.CustomRoomProperties;
            string[] filters = new string[matchmaking.lobby_filters.Length];
            for (int i = 0; i < filters.Length; i++)
            {
                filters[i] = string.Format(matchmaking.lobby_filters[i], properties["C0"], properties["C1"], properties["C2"], properties["C3"], properties["C4"], 1);
            }
            realtime.JoinRandomRoom(roomOptions, typedLobby, filters, null);
            while (!_controller.lobbySystem.model.isLobbyInitialized)
            {
                if (realtime.model.state == RealtimeNetworkModel.EState.DISCONNECTED)
                {
                    yield break;
                }
                yield return null;
            }
            LoadLobby();
        }
    }
}
