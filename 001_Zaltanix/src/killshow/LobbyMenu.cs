/*
 * Matchmaking lobby popup that shows the players per team, the ready count and a countdown synced
 * to Photon network time. While shown, it registers LobbySystem handlers for players joining or
 * leaving, the lobby closing, character selection starting and the match being cancelled, and it
 * turns off the restart manager's inactivity check. The out animation removes those handlers and
 * turns the check back on. Enter marks the local player ready; character selection hands over to
 * SelectCharacterMenu, and a cancelled match disconnects and, if the player was ready, reconnects.
 */
using System.Collections;

using zaltanix.coreserver.controllers;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver;
using zaltanix.ui;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Utils;
using ExitGames.Client.Photon;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using zaltanix.coreserver.controllers;

using zaltanix.corebase;


using DG.Tweening;

using Zenject;

using zaltanix.injection;
using zaltanix.killshow.sound;


namespace zaltanix.killshow{
    using zaltanix.kernel;

    public class LobbyMenu : KillShowBasicPopup
    {
        /// <summary>
        /// Degrees per second for the loading icons; Update scales it by Time.deltaTime, so at 60
        /// fps each icon turns about 0.83 degrees per frame.
        /// </summary>
        private const float ROTATION_SPEED = 50f;
        /// <summary>
        /// Fill per remaining second of the countdown bar: 10 seconds left gives a fill of 0.4175.
        /// </summary>
        private const float COUNTDOWN_BAR_UNIT = 0.04175f;

        public GameObject enterButton;

        public LobbyPlayerWidget[] playerWidgets;

        public TextMeshProUGUI modeNameLabel;
        public Image mapIllustration;
        public TextMeshProUGUI mapNameLabel;

        public TextMeshProUGUI readyPlayersLabel;

        public TextMeshProUGUI countdownLabel;
        public Transform loadingIconTransform;
        public Image countdownBar;

        [Inject]
        private MenuProvider _menuProvider;
        [Inject]
        private LobbySystem _lobbySystem;
        [Inject]
        private RestartManager _restartManager;
        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;
        [Inject]
        private GameStaticModel _gameStaticModel;

        [Inject]
        private RealtimeNetworkController _realtimeNetworkController;
        [Inject]
        private MatchmakingController _matchmakingController;
        [Inject]
        private BattleConfig _battleConfig;

        private Coroutine _refreshCountdownCoroutine;




        public LobbyMenu()
        {
        }

        public void OnInAnimationStart()
        {
            _matchmakingController.matchmakingStep = MatchmakingController.eMatchmakingStep.LOBBY_MENU;

            ShowAsNotReady();
            // Both labels are keyed on gameModeId, using the mode_ and map_ prefixes in the MAPS
            // localization table.
            modeNameLabel.text = Language.Get("mode_" + _battleConfig.gameModeId, "MAPS");
            mapNameLabel.text = Language.Get("map_" + _battleConfig.gameModeId, "MAPS");

            Refresh();

            if (_lobbySystem.model.localPlayer == null || _lobbySystem.model.localPlayer.lobbyStep.Value < (int)LobbySystem.eLobbyStep.LOBBY_READY)
            {
                ShowAsNotReady();
            }

            StopRefreshCountdown();
            _refreshCountdownCoroutine = StartCoroutine(RefreshCountdown());

            // These handlers are set only while the lobby is shown; OnOutAnimationStart nulls them
            // so LobbySystem stops calling into a hidden menu.
            _lobbySystem.remotePlayerConnectedCallback = OnRemotePlayerConnected;
            _lobbySystem.remotePlayerDisconnectedCallback = OnRemotePlayerDisconnected;
            _lobbySystem.closeLobbyCallback = OnCloseLobby;
            _lobbySystem.startCharacterSelectionCallback = OnStartCharacterSelection;
            _lobbySystem.loadMatchCallback = null;
            _lobbySystem.cancelMatchCallback = OnCancelMatch;

            _restartManager.isInactivityCheckDisabled = true;

            MatchmakingWaitPopup popup = _menuProvider.GetMenuNow<MatchmakingWaitPopup>("MatchmakingWaitPopup");
            popup.Hide();
        }

        public void OnOutAnimationStart()
        {
            StopRefreshCountdown();

            _lobbySystem.remotePlayerConnectedCallback = null;
            _lobbySystem.remotePlayerDisconnectedCallback = null;
            _lobbySystem.closeLobbyCallback = null;
            _lobbySystem.startCharacterSelectionCallback = null;
            _lobbySystem.loadMatchCallback = null;
            _lobbySystem.cancelMatchCallback = null;

            _restartManager.isInactivityCheckDisabled = false;
        }

        void Update()
        {
            loadingIconTransform.Rotate(Vector3.forward * ROTATION_SPEED * Time.deltaTime);

            for (int i = 0; i < playerWidgets.Length; i++)
            {
                LobbyPlayerWidget widget = playerWidgets[i];
                widget.loadingIconTransform.Rotate(Vector3.forward * ROTATION_SPEED * Time.deltaTime);
            }
        }

        private void OnRemotePlayerConnected(RoomPlayerModel player)
        {
            Refresh();
        }

        private void OnRemotePlayerDisconnected(RoomPlayerModel player)
        {
            Refresh();
        }

        private void ShowAsNotReady()
        {
            enterButton.SetActive(true);
        }

        /// <summary>
        /// Assigns players to widgets in team order, then clears the remaining widgets. For
        /// example, two teams of two with six widgets fill widgets 0 to 3 and pass null to widgets
        /// 4 and 5. The total player count must not exceed playerWidgets.Length, or the indexing
        /// throws.
        /// </summary>
        private void Refresh()
        {
            LobbyModel lobbyModel = _lobbySystem.model;

            int playerIndex = 0;
            for (int teamIndex = 0; teamIndex < lobbyModel.teams.Count; teamIndex++)
            {
                TeamModel team = lobbyModel.teams[teamIndex];
                for (int i = 0; i < team.players.Count; i++)
                {
                    LobbyPlayerWidget widget = playerWidgets[playerIndex];
                    RoomPlayerModel playerModel = team.players[i];

                    widget.SetRoomPlayerModel(playerModel);
                    widget.SetRefreshCallback(RefreshPlayersCount);

                    playerIndex++;
                }
            }

            for (int i = playerIndex; i < playerWidgets.Length; i++)
            {
                LobbyPlayerWidget widget = playerWidgets[playerIndex];
                widget.SetRoomPlayerModel(null);

                playerIndex++;
            }



            RefreshPlayersCount();
        }

        /// <summary>
        /// Counts ready widgets rather than lobby players, so it depends on Refresh having assigned
        /// their models first. The localized format string receives the ready count and
        /// lobbyModel.maxPlayers as its two arguments.
        /// </summary>
        private void RefreshPlayersCount()
        {
            int readyPlayersCount = 0;
            LobbyModel lobbyModel = _lobbySystem.model;
            for (int i = 0; i < playerWidgets.Length; i++)
            {
                LobbyPlayerWidget widget = playerWidgets[i];

                if (widget.isReady)
                {
                    readyPlayersCount++;
                }
            }

            readyPlayersLabel.text = string.Format(Language.Get("BU_LOBBY_MENU_READY_PLAYERS", "BUILDER"), readyPlayersCount.ToString(), lobbyModel.maxPlayers.ToString());
        }


        /// <summary>
        /// Restarting the countdown resets its running minimum, so a later end time from the closed
        /// lobby is picked up instead of being clamped by the old value.
        /// </summary>
        private void OnCloseLobby()
        {
            Refresh();

            StopRefreshCountdown();
            _refreshCountdownCoroutine = StartCoroutine(RefreshCountdown());
        }

        private void OnStartCharacterSelection()
        {
            StartCharacterSelection();
        }

        public void StartCharacterSelection()
        {
            StopRefreshCountdown();
            countdownLabel.text = "0";
            countdownBar.fillAmount = 0f;

            _matchmakingController.matchmakingStep = MatchmakingController.eMatchmakingStep.SELECT_CHARACTER_MENU;

            BattleConfig battleConfig = InjectionSystem.Zenject.Resolve<BattleConfig>();
            // waitTime is read as a realtimeSinceStartup timestamp and replaced with the seconds
            // elapsed since then; for example, a stored 100 with the clock at 130 leaves 30.
            battleConfig.waitTime = Time.realtimeSinceStartup - battleConfig.waitTime;

            // Once the menu has loaded, the side and top widget bars are hidden and all popups are
            // closed before character selection becomes the main menu.
            _menuProvider.GetMenu<SelectCharacterMenu>("SelectCharacterMenu", (menu) => {
                _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar").Hide();
                _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar").Hide();
                _menuController.CloseAllPopups();
                _menuController.ShowMainMenu(menu);
            });
        }

        public void Pause()
        {
            StopRefreshCountdown();
        }

        [Inject]
        private FMODAudioSystem _fmodAudioSystem;
        private void OnCancelMatch(bool wasLocalPlayerReady)
        {
            
            _fmodAudioSystem.SetMusicMode(FMODAudioSystem.eMusicMode.MAIN_WITHOUT_JINGLE);
            this.Hide();

            _matchmakingController.waitMatchamakingHandler.DisconnectAndUpdateStatus();

            if (wasLocalPlayerReady)
            {
                
                // Started on the lobby system rather than on this menu, which is being hidden at
                // the same moment, so the retry is not tied to this popup's lifetime.
                _lobbySystem.StartCoroutine(WaitAndRetryMatchmaking());

                

            }
        }

        private IEnumerator WaitAndRetryMatchmaking()
        {
            
            RealtimeNetworkModel model = _realtimeNetworkController.model;
            // Polls once per frame until the realtime network reports DISCONNECTED, then
            // reconnects; if that state never comes, it keeps waiting.
            while (model.state != RealtimeNetworkModel.EState.DISCONNECTED)
            {
                yield return null;
            }
            _matchmakingController.waitMatchamakingHandler.Connect();
        }

        /// <summary>
        /// Each frame, the seconds left are the end time minus PhotonNetwork.time, plus the
        /// LOBBY_CLOSED step's own countdown while the room has not yet reached that step. For
        /// example, 7.3 s to the end plus a 5 s step gives 12.3, shown as 13. Taking the minimum
        /// with the previous value keeps the number from ever going up. A tick sound plays each
        /// time the whole-second value drops, and the loop ends once the value reaches 0 or below.
        /// </summary>
        private IEnumerator RefreshCountdown()
        {
            int lobbyClosedStepInt = (int)LobbySystem.eLobbyStep.LOBBY_CLOSED;
            int timeLeft = int.MaxValue;

            int lastSound = 1000;

            while (timeLeft > 0)
            {
                float timeLeftFloat = (float)(_lobbySystem.model.endCountdownTime - PhotonNetwork.time);

                if (_lobbySystem.model.networkRoomLobbyStep < lobbyClosedStepInt)
                {
                    timeLeftFloat += _battleConfig.lobby.step_countdowns[(int)LobbySystem.eLobbyStep.LOBBY_CLOSED];
                }
                timeLeft = Mathf.Min(Mathf.CeilToInt(timeLeftFloat), timeLeft);

                countdownLabel.text = timeLeft.ToString();
                countdownBar.fillAmount = COUNTDOWN_BAR_UNIT * timeLeft;


                if (timeLeft < lastSound)
                {
                    lastSound = timeLeft;

                    SoundData.UISound("event:/Sound/UI/ui_countdown", string.Empty);
                }

                yield return null;
            }

            countdownLabel.text = "0";
            countdownBar.fillAmount = 0f;
        }

        private void StopRefreshCountdown()
        {
            if (_refreshCountdownCoroutine != null)
            {
                StopCoroutine(_refreshCountdownCoroutine);
                _refreshCountdownCoroutine = null;
            }
        }

        public void OnEnterButtonClick()
        {
            enterButton.SetActive(false);

            _lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.LOBBY_READY);

            Refresh();
        }

        /// <summary>
        /// Left empty so a background tap cannot close the lobby.
        /// </summary>
        public override void OnPopupBackgroundClick()
        {
        }

    }

}
