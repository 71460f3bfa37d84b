/*
 * PlayMaker FSM actions drive the matchmaking and reconnection flow of a match. Each action
 * fetches the MatchmakingController from the FSM owner on entry and then works through its network
 * controller, lobby system, kernel and menus. An action ends either by calling Finish, which lets
 * the FSM take its default transition, or by firing a named event such as "HasReconnected",
 * "Error" or "FailToReconnect" that the FSM graph routes to other states. HandleDisconnect polls
 * reconnection in a coroutine and records its progress in handleDisconnectStep. The
 * screen-specific HandleDisconnect actions each act only when matchmakingStep matches their
 * screen. Flags on the controller, such as isTryingToReconnect set by SetTryingToReconnect, carry
 * state from one action to the next.
 */
using zaltanix.ui;
using HutongGames.PlayMaker;
using System.Collections;
using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// Brings up the realtime connection in online or offline mode and finishes once the attempt
    /// leaves CONNECTING in any state other than DISCONNECTED.
    /// </summary>
    [ActionCategory("KillShow")]
    public class ConnectRealtimeNetwork : FsmStateAction
    {
        #region Members

        private MatchmakingController _matchmakingController;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();

            // Defaults to online when no game mode is configured, so only an explicit is_online of
            // false switches the client to offline mode.
            bool isOnline = true;
            if(_matchmakingController.battleConfig.gameMode != null)
                isOnline = _matchmakingController.battleConfig.gameMode.is_online;

            // Set before the Connect call below, so the connection is made with this mode already
            // in place.
            PhotonNetwork.offlineMode = !isOnline;

            // Outgoing sends and serialization (OnPhotonSerializeView) both run 20 times per
            // second.
            PhotonNetwork.sendRate = 20;
            PhotonNetwork.sendRateOnSerialize = 20;

            // Makes sure incoming network messages are dispatched, because PUN holds them back
            // while the queue is stopped.
            PhotonNetwork.isMessageQueueRunning = true;

            var realtimeNetworkController = _matchmakingController.realtimeNetworkController;
            realtimeNetworkController.Connect();

            // OnEnter returns at once, and the coroutine decides when the action finishes.
            StartCoroutine(WaitUntilConnected());
        }
        
        #endregion

        #region Private methods

        /// <summary>
        /// Polls the shared model once per frame until it leaves CONNECTING. Any resulting state
        /// except DISCONNECTED finishes the action. On DISCONNECTED, Finish is not called and the
        /// FSM stays in this state unless another event moves it.
        /// </summary>
        private IEnumerator WaitUntilConnected()
        {
            var realtimeNetworkController = _matchmakingController.realtimeNetworkController;
            RealtimeNetworkModel model = realtimeNetworkController.model;

            while (model.state == RealtimeNetworkModel.EState.CONNECTING)
                yield return null;

            if (model.state != RealtimeNetworkModel.EState.DISCONNECTED)
                Finish();
        }

        #endregion
    }

    /// <summary>
    /// Creates a single-player room from the "default" matchmaking settings. The room is hidden
    /// from lobby listings, closed to joins and capped at one player, so only the local client ends
    /// up in it.
    /// </summary>
    [ActionCategory("KillShow")]
    public class CreateHighPingMatchRoom : FsmStateAction
    {
        #region Members

        private MatchmakingController _matchmakingController;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();

            var matchmakingStaticModel = _matchmakingController.gameStaticModel.GetMatchmaking("default");
            // CreateRoomOptions also yields the lobby the room is registered in, and the three
            // overrides below replace whatever visibility, openness and size it chose.
            var roomOptions = _matchmakingController.CreateRoomOptions(matchmakingStaticModel, out var typedLobby);

            roomOptions.IsVisible = false;
            roomOptions.IsOpen = false;
            roomOptions.MaxPlayers = 1;
            
            var realTimeController = _matchmakingController.realtimeNetworkController;
            realTimeController.CreateRoom(roomOptions, typedLobby);

            // Finishes right after issuing the request, without waiting to see whether the room
            // was actually created.
            Finish();
        }
        
        #endregion
    }

    /// <summary>
    /// Disconnects only when the model is not already DISCONNECTED, then finishes either way, so a
    /// second entry issues no extra disconnect.
    /// </summary>
    [ActionCategory("KillShow")]
    public class DisconnectMatchmaking : FsmStateAction
    {
        #region Members

        private MatchmakingController _matchmakingController;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();

            var realtimeNetworkController = _matchmakingController.realtimeNetworkController;
            if(realtimeNetworkController.model.state != RealtimeNetworkModel.EState.DISCONNECTED)
                realtimeNetworkController.Disconnect();

            Finish();
        }
        
        #endregion
    }

    /// <summary>
    /// Abandons a reconnection. It forces a disconnect and returns the player to the main scene, or
    /// resets the main menu if already there. When a reconnect was being attempted, it swaps the
    /// wait popup for an error popup.
    /// </summary>
    [ActionCategory("KillShow")]
    public class FailToReconnect : FsmStateAction
    {
        #region Members

        private MatchmakingController _matchmakingController;
        /// <summary>
        /// Kernel scene id compared against currentScene.id to choose between loading the main
        /// scene and only resetting its menus.
        /// </summary>
        private const int MAIN_SCENE_ID = 1;

        /// <summary>
        /// Handle of the running DoFailToReconnect, so a re-entry can stop it before starting a new
        /// one; it is cleared when the coroutine completes.
        /// </summary>
        private Coroutine _doFailToReconnectCoroutine;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();

            //Cancel coroutine if executing
            if(_doFailToReconnectCoroutine != null)
            {
                StopCoroutine(_doFailToReconnectCoroutine);
                _doFailToReconnectCoroutine = null;
            }
            _doFailToReconnectCoroutine = StartCoroutine(DoFailToReconnect());
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs across frames. The scene change or the one-frame wait happens before any popup
        /// work, so menus are touched only after that wait.
        /// </summary>
        private IEnumerator DoFailToReconnect()
        {
            //Disconnect forcing
            _matchmakingController.waitMatchamakingHandler.DisconnectAndUpdateStatus();

            // Skipped when already DISCONNECTED, so Disconnect is not called on a closed
            // connection.
            var realtimeNetworkController = _matchmakingController.realtimeNetworkController;
            if(realtimeNetworkController.model.state != RealtimeNetworkModel.EState.DISCONNECTED)
                realtimeNetworkController.Disconnect();

            //Check matchmakingStep to return to necessary scene and setup level
            bool isTryingToReconnect = _matchmakingController.isTryingToReconnect;
            // isTryingToReconnect was read on the line above, before any yield, so the popup
            // decision at the end uses the flag's value on entry even if it changes during the
            // scene change.
            var kernel = _matchmakingController.kernel;
            if(kernel.currentScene.id != MAIN_SCENE_ID)
            {
                // EnterScene starts a main scene change, and the loop below polls
                // changingMainScene each frame until the change is done.
                kernel.EnterScene(MAIN_SCENE_ID, null);
                while (kernel.changingMainScene)
                    yield return null;
            }
            else
            {
                // One frame passes before the menu reset, so both branches yield at least once
                // before finishing.
                yield return null;

                //Reset main level after kernel enter scene
                var fmodAudioSystem = _matchmakingController.fmodAudioSystem;
                // Music, popups, main menu and both widget bars are reset in place here because
                // the main scene is not reloaded in this branch.
                fmodAudioSystem.SetMusicMode(FMODAudioSystem.eMusicMode.MAIN_WITHOUT_JINGLE);

                var menuController = _matchmakingController.menuController;
                menuController.CloseAllPopups(null);
                
                var mainMenu = _matchmakingController.menuProvider.GetMenuNow<MainMenu>("MainMenu");
                menuController.ShowMainMenu(mainMenu, true);

                var topWidgetBar = _matchmakingController.menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
                topWidgetBar.Show();

                var sideWidgetBar = _matchmakingController.menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                sideWidgetBar.Show();
            }

            //Show error
            if(isTryingToReconnect)
            {
                // The wait popup opened by HandleDisconnect is hidden before the error popup is
                // shown.
                var waitOrCancelPopup  = _matchmakingController.menuProvider.GetMenuNow<WaitOrCancelPopup>("WaitOrCancelPopup");
                waitOrCancelPopup.Hide();

                var labelPopup = _matchmakingController.menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
                labelPopup.SetTitleText(Language.Get("ME_ERROR_CONNECTION_COMPLETE_FAIL_TITLE", "MESSAGES"));
                labelPopup.SetDescriptionText(Language.Get("ME_ERROR_CONNECTION_COMPLETE_FAIL_MSG", "MESSAGES"));
                labelPopup.SetAcceptButtonText(Language.Get("ME_ERROR_CONNECTION_COMPLETE_FAIL_ACCEPT", "MESSAGES"));
                // No accept callback is attached, so pressing accept triggers nothing from this
                // action.
                labelPopup.SetAcceptButtonCallback(null);
                labelPopup.Show();
            }

            // Cleared before Finish so that a later entry finds no coroutine to stop.
            _doFailToReconnectCoroutine = null;
            Finish();
        }

        #endregion
    }

    /// <summary>
    /// Closes the WaitOrCancelPopup that HandleDisconnect opened, then finishes.
    /// </summary>
    [ActionCategory("KillShow")]
    public class FinishReconnection : FsmStateAction
    {
        #region Members

        private MatchmakingController _matchmakingController;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();

            var popup = _matchmakingController.menuProvider.GetMenuNow<WaitOrCancelPopup>("WaitOrCancelPopup");
            popup.Hide();

            Finish();
        }

        #endregion
    }

    /// <summary>
    /// Shows the wait-or-cancel popup and runs reconnect attempts in a coroutine. It stops when the
    /// room is rejoined, the retry window expires, the room can no longer be rejoined, or the
    /// player cancels.
    /// </summary>
    [ActionCategory("KillShow")]
    public class HandleDisconnect : FsmStateAction
    {
        #region Members

        /// <summary>
        /// Handle of the running WaitUntilConnected. OnEnter stops a previous one before starting
        /// another, so two retry loops never run at once.
        /// </summary>
        private Coroutine _waitUntilConnectedCoroutine;
        private MatchmakingController _matchmakingController;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();

            if(_waitUntilConnectedCoroutine != null)
                StopCoroutine(_waitUntilConnectedCoroutine);

            _waitUntilConnectedCoroutine = StartCoroutine(WaitUntilConnected());
            
            var popup = _matchmakingController.menuProvider.GetMenuNow<WaitOrCancelPopup>("WaitOrCancelPopup");
            popup.SetTitleText(Language.Get("ME_ERROR_CONNECTION_FAIL_TITLE", "MESSAGES"));
            popup.SetDescriptionText(Language.Get("ME_ERROR_CONNECTION_FAIL_MSG", "MESSAGES"));
            popup.SetCancelButtonText(Language.Get("ME_ERROR_CONNECTION_FAIL_CANCEL", "MESSAGES"));
            // Cancel stops the retry loop, clears isTryingToReconnect and fires FailToReconnect.
            // Because the flag is cleared first, FailToReconnect skips its connection-failed popup
            // when the player chose to cancel.
            popup.SetCancelButtonCallback(() =>
            {
                CancelReconnect();

                _matchmakingController.isTryingToReconnect = false;
                Fsm.Event("FailToReconnect");
            });
            popup.Show();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Each pass waits wait_reconnect seconds, requires the lobby to still be connecting, calls
        /// ReconnectAndRejoinRoom, then waits through CONNECTING and JOINING. handleDisconnectStep
        /// records the last point reached, and the 1xx, 2xx and 20 values mark the branch that
        /// ended a pass or the whole attempt.
        /// </summary>
        private IEnumerator WaitUntilConnected()
        {
            LobbySystem lobbySystem = _matchmakingController.lobbySystem;
            // Zeroed so the wait near the end can tell when the room's lobby step has been updated
            // again after rejoining.
            lobbySystem.model.networkRoomLobbyStep = 0;

            var matchmakingModel = _matchmakingController.gameStaticModel.GetMatchmaking("default");
            // Compared against realtimeSinceStartup seconds, so player_ttl is read as
            // milliseconds: 60000 gives a 60-second window. The window is checked only at the top
            // of each pass, so an attempt already under way runs to its end.
            float maxTimeout = matchmakingModel.player_ttl / 1000;
            // realtimeSinceStartup ignores Time.timeScale, so slowing or pausing the game does not
            // stretch the window.
            float startTime = Time.realtimeSinceStartup;

            //Reset error code
            RealTimeNetworkProxy.lastErrorCode = 0;

            var realtimeNetworkController = _matchmakingController.realtimeNetworkController;
            RealtimeNetworkModel model = realtimeNetworkController.model;
            _matchmakingController.handleDisconnectStep = 0;
            // Loops while the last error code still allows rejoining, time remains, and the state
            // is not yet FILLING_ROOM. A pass that ends in DISCONNECTED, a join error or a lost
            // connection simply retries.
            while (IsPossibleToRejoin() && Time.realtimeSinceStartup - startTime < maxTimeout && model.state != RealtimeNetworkModel.EState.FILLING_ROOM)
            {
                //Reset error code
                RealTimeNetworkProxy.lastErrorCode = 0;

                _matchmakingController.handleDisconnectStep = 1;
                // The delay comes before every attempt, including the first.
                yield return new WaitForSeconds(matchmakingModel.wait_reconnect);

                _matchmakingController.handleDisconnectStep = 2;
                // If the lobby is no longer connecting, retrying stops at once and the Error event
                // fires.
                if (!lobbySystem.model.isLobbyConnecting)
                {
                    _matchmakingController.handleDisconnectStep = 102;
                    OnReconnectFail();
                    yield break;
                }

                // A false return ends the whole attempt with Error rather than retrying.
                bool success = realtimeNetworkController.ReconnectAndRejoinRoom();
                if(!success)
                {
                    _matchmakingController.handleDisconnectStep = 202;
                    OnReconnectFail();
                    yield break;
                }

                //Wait while connecting
                while (model.state == RealtimeNetworkModel.EState.CONNECTING)
                    yield return null;

                _matchmakingController.handleDisconnectStep = 3;
                // Disconnected again after connecting, so the pass ends with step 103 and the loop
                // retries if time allows.
                if (model.state == RealtimeNetworkModel.EState.DISCONNECTED)
                {
                    _matchmakingController.handleDisconnectStep = 103;
                }
                else
                {
                    //Wait until ErrorCode != 0 or joining finished
                    while (model.state == RealtimeNetworkModel.EState.JOINING && RealTimeNetworkProxy.lastErrorCode == 0)
                        yield return null;

                    // Reached once joining ends or the proxy reports an error code. A nonzero code
                    // ends this pass with step 104, and GameDoesNotExist or GameFull also stop the
                    // loop through IsPossibleToRejoin.
                    _matchmakingController.handleDisconnectStep = 4;
                    if (RealTimeNetworkProxy.lastErrorCode != 0) 
                    {
                        _matchmakingController.handleDisconnectStep = 104;
                    }
                    else
                    {
                        //Wait until lobby initialized or connection lost
                        while (!lobbySystem.model.isLobbyInitialized && (model.state == RealtimeNetworkModel.EState.CONNECTED || model.state == RealtimeNetworkModel.EState.FILLING_ROOM))
                            yield return null;

                        // Reached when the lobby is initialized or the state is neither CONNECTED
                        // nor FILLING_ROOM; the loop condition then decides whether another pass
                        // runs.
                        _matchmakingController.handleDisconnectStep = 5;
                    }
                }
            }
            _matchmakingController.handleDisconnectStep = 10;
            // Only FILLING_ROOM counts as success. A timeout, a blocking error code or any other
            // final state ends in OnReconnectFail.
            if (model.state != RealtimeNetworkModel.EState.FILLING_ROOM)
            {
                _matchmakingController.handleDisconnectStep = 20;
                OnReconnectFail();
                yield break;
            }

            //Wait until masterClient connect to server and update a room step
            _matchmakingController.handleDisconnectStep = 30;
            // A master client goes on at once. Any other client waits until the room lobby step
            // moves off the zero set at the start of this coroutine.
            while(!PhotonNetwork.isMasterClient && lobbySystem.model.networkRoomLobbyStep == 0)
                yield return null;

            _matchmakingController.handleDisconnectStep = 31;

            //Success
            WaitOrCancelPopup popup = _matchmakingController.menuProvider.GetMenuNow<WaitOrCancelPopup>("WaitOrCancelPopup");
            popup.Hide();

            Finish();
        }

        /// <summary>
        /// Returns false only for GameDoesNotExist and GameFull; any other code, including 0,
        /// allows another attempt.
        /// </summary>
        public static bool IsPossibleToRejoin()
        {
            return RealTimeNetworkProxy.lastErrorCode != ErrorCode.GameDoesNotExist &&
                RealTimeNetworkProxy.lastErrorCode != ErrorCode.GameFull;
        }

        /// <summary>
        /// Stops the coroutine before firing Error, so no polling continues after the FSM leaves
        /// this state.
        /// </summary>
        private void OnReconnectFail()
        {
            CancelReconnect();
            Fsm.Event("Error");
        }

        /// <summary>
        /// Stops and clears the retry coroutine if one is running, and does nothing otherwise.
        /// </summary>
        private void CancelReconnect()
        {
            if(_waitUntilConnectedCoroutine != null)
            {
                StopCoroutine(_waitUntilConnectedCoroutine);
                _waitUntilConnectedCoroutine = null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Resumes the battle loading screen after a reconnect. Based on the room's lobby step, it
    /// shows the map, waits for battle start data, or reports reconnection.
    /// </summary>
    [ActionCategory("KillShow")]
    public class HandleDisconnectBattleLoadingMenu : FsmStateAction
    {
        #region Members

        private MatchmakingController _matchmakingController;
        private Coroutine __doStartWaitforBattleStartDataCoroutine;
        private Coroutine _doShowMapCoroutine;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();
            LobbySystem lobbySystem = _matchmakingController.lobbySystem;
            // BattleConfig is resolved from the injection container here instead of being read
            // from the controller.
            BattleConfig battleConfig = zaltanix.injection.InjectionSystem.Zenject.Resolve<BattleConfig>();

            //Cancel coroutines if executing
            if (_doShowMapCoroutine != null)
            {
                StopCoroutine(_doShowMapCoroutine);
                _doShowMapCoroutine = null;
            }

            if (__doStartWaitforBattleStartDataCoroutine != null)
            {
                StopCoroutine(__doStartWaitforBattleStartDataCoroutine);
                __doStartWaitforBattleStartDataCoroutine = null;
            }

            // Acts only while matchmakingStep is BATTLE_LOADING_MENU; on any other step it
            // finishes straight away without changing anything.
            if (_matchmakingController.matchmakingStep != MatchmakingController.eMatchmakingStep.BATTLE_LOADING_MENU)
            {
                Finish();
                return;
            }

            //Update player lobbyStep to setup his battle data as IsReadyForMatch
            RoomPlayerModel localPlayerModel = lobbySystem.model.localPlayer;
            SceneController sceneController = _matchmakingController.kernel.currentScene.sceneController;
            // The local step is raised only after the scene boot has completed and only when it is
            // below MATCH_LOADED, so it never moves backwards. This and the comparisons below rely
            // on eLobbyStep values rising in lobby order.
            if(sceneController.enterTasks.bootCompleted && localPlayerModel.lobbyStep.Value < (int)LobbySystem.eLobbyStep.MATCH_LOADED)
                lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.MATCH_LOADED);

            //If master client has sended the battleStartData, then call masterCallback
            if(battleConfig.battleStartDataReceived != BattleConfig.eDataStatus.SUCCESS && battleConfig.battleStartDataReceived != BattleConfig.eDataStatus.WAITING)
                lobbySystem.SendCallBattleStart();

            // Branches on the room-wide step. Past MATCH_LOADED the map is shown, exactly
            // MATCH_LOADED waits for battle start data, and anything earlier fires HasReconnected.
            if (lobbySystem.model.networkRoomLobbyStep > (int)LobbySystem.eLobbyStep.MATCH_LOADED)
            {
                ShowMap();
            }
            else if(lobbySystem.model.networkRoomLobbyStep == (int)LobbySystem.eLobbyStep.MATCH_LOADED)
            {
                StartWaitforBattleStartData();
            }
            else
            {
                // HasReconnected is fired instead of Finish, and the FSM transition for that event
                // leaves this state.
                Fsm.Event("HasReconnected");
            }
        }

        #endregion

        #region Coroutine methods

        /// <summary>
        /// OnEnter has already stopped any earlier copy of this coroutine before this runs.
        /// </summary>
        private void StartWaitforBattleStartData()
        {
            __doStartWaitforBattleStartDataCoroutine = StartCoroutine(DoStartWaitforBattleStartData());
        }

        /// <summary>
        /// Waits out any main scene change, then sets the local step to MATCH_LOADED without the
        /// guard used in OnEnter, before the loading menu takes over waiting for the data.
        /// </summary>
        private IEnumerator DoStartWaitforBattleStartData()
        {
            while (_matchmakingController.kernel.changingMainScene)
                yield return null;

            //Ready for match, but reconnected before battleStartData arrived
            _matchmakingController.lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.MATCH_LOADED);

            var battleLoadingMenu = _matchmakingController.menuProvider.GetMenuNow<BattleLoadingMenu>("BattleLoadingMenu");
            battleLoadingMenu.StartWaitforBattleStartData();

            Finish();
        }

        /// <summary>
        /// Restarts DoShowMap, stopping any copy still running.
        /// </summary>
        private void ShowMap()
        {
            //Cancel coroutine if executing
            if (_doShowMapCoroutine != null)
            {
                StopCoroutine(_doShowMapCoroutine);
                _doShowMapCoroutine = null;
            }
            _doShowMapCoroutine = StartCoroutine(DoShowMap());
        }

        private IEnumerator DoShowMap()
        {
            while (_matchmakingController.kernel.changingMainScene)
                yield return null;

            //Wait until received battleStartData
            var battleConfig = zaltanix.injection.InjectionSystem.Zenject.Resolve<BattleConfig>();
            // NONE or WAITING means the data is still on its way; any result other than SUCCESS is
            // treated as an error.
            while (battleConfig.battleStartDataReceived == BattleConfig.eDataStatus.NONE || battleConfig.battleStartDataReceived == BattleConfig.eDataStatus.WAITING)
                yield return null;

            // On SUCCESS, ReadyMatch runs before ShowMap on the loading menu. Any other final
            // status fires Error instead of finishing.
            if (battleConfig.battleStartDataReceived == BattleConfig.eDataStatus.SUCCESS)
            {
                BattleLoadingMenu battleLoadingMenu = _matchmakingController.menuProvider.GetMenuNow<BattleLoadingMenu>("BattleLoadingMenu");
                battleLoadingMenu.ReadyMatch();
                battleLoadingMenu.ShowMap();

                Finish();
            }
            else
            {
                Fsm.Event("Error");
            }
        }

        #endregion
    }

    /// <summary>
    /// During gameplay, starts a match whose start was missed while offline, re-announces master
    /// client status, then fires HasReconnected.
    /// </summary>
    [ActionCategory("KillShow")]
    public class HandleDisconnectGameplay : FsmStateAction
    {
        #region Members

        private MatchmakingController _matchmakingController;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();
            if (_matchmakingController.matchmakingStep != MatchmakingController.eMatchmakingStep.GAMEPLAY)
            {
                Finish();
                return;
            }
            LobbySystem lobbySystem = _matchmakingController.lobbySystem;
            RoomPlayerModel localPlayerModel = lobbySystem.model.localPlayer;

            BattleMenu battleMenu = _matchmakingController.menuProvider.GetMenuNow<BattleMenu>("BattleMenu");
            if (!battleMenu.isMatchStarted)
            {
                // Starts the match locally if the room step has reached MATCH_STARTED or server
                // time has passed endCountdownTime. For example, endCountdownTime 120.0 and
                // PhotonNetwork.time 121.5 start it even when the room step lags behind.
                if (lobbySystem.model.networkRoomLobbyStep >= (int)LobbySystem.eLobbyStep.MATCH_STARTED || PhotonNetwork.time >= lobbySystem.model.endCountdownTime)
                {
                    //We try to start battle, because master client probably received signal, but this client dont know yet
                    battleMenu.StartMatch();
                }
            }

            //Call OnMasterClientSwitched if this client is masterclient now, in order to emmit event to setup objectives
            if (PhotonNetwork.isMasterClient)
                _matchmakingController.gameController.OnMasterClientSwitched(PhotonNetwork.player);

            // Once past the step check, this action always ends through HasReconnected rather than
            // Finish.
            Fsm.Event("HasReconnected");
        }

        #endregion
    }

    /// <summary>
    /// In the lobby menu, moves the player to character selection if the room already got there or
    /// the lobby countdown ran out; otherwise it reports reconnection.
    /// </summary>
    [ActionCategory("KillShow")]
    public class HandleDisconnectLobbyMenu : FsmStateAction
    {
        #region Members

        private MatchmakingController _matchmakingController;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();
            if (_matchmakingController.matchmakingStep != MatchmakingController.eMatchmakingStep.LOBBY_MENU)
            {
                Finish();
                return;
            }
            LobbySystem lobbySystem = _matchmakingController.lobbySystem;
            RoomPlayerModel localPlayerModel = lobbySystem.model.localPlayer;

            //Go to CharacterSelectionScreen
            if (lobbySystem.model.networkRoomLobbyStep >= (int)LobbySystem.eLobbyStep.LOBBY_LOADED)
            {
                StartCharacterSelection();
            }
            else if (PhotonNetwork.time >= lobbySystem.model.endCountdownTime)
            {
                // After the countdown, a local player who never reached LOBBY_LOADED is sent to
                // Error instead of starting selection.
                if (localPlayerModel.lobbyStep.Value < (int)LobbySystem.eLobbyStep.LOBBY_LOADED)
                {
                    Fsm.Event("Error");
                    return;
                }

                StartCharacterSelection();
            }
            else
            {
                Fsm.Event("HasReconnected");
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Finishes right after starting selection on the LobbyMenu; both selection paths in
        /// OnEnter end here.
        /// </summary>
        private void StartCharacterSelection()
        {
            LobbyMenu lobbyMenu = _matchmakingController.menuProvider.GetMenuNow<LobbyMenu>("LobbyMenu");
            lobbyMenu.StartCharacterSelection();

            Finish();
        }

        #endregion
    }

    /// <summary>
    /// While the matchmaking wait popup is up, loads the lobby if the room reached ROOM_JOINED or
    /// the countdown expired; otherwise it reports reconnection.
    /// </summary>
    [ActionCategory("KillShow")]
    public class HandleDisconnectMatchmakingWaitPopup : FsmStateAction
    {
        #region Members

        private MatchmakingController _matchmakingController;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();
            if (_matchmakingController.matchmakingStep != MatchmakingController.eMatchmakingStep.MATCHMAKING_WAIT_POPUP)
            {
                Finish();
                return;
            }
            LobbySystem lobbySystem = _matchmakingController.lobbySystem;
            RoomPlayerModel localPlayerModel = lobbySystem.model.localPlayer;

            if (lobbySystem.model.networkRoomLobbyStep >= (int)LobbySystem.eLobbyStep.ROOM_JOINED)
            {
                LoadLobby();
            }
            else if (PhotonNetwork.time >= lobbySystem.model.endCountdownTime)
            {
                // The countdown end is moved later by the step_countdowns entry at the integer
                // value of PLAYER_LOADED. With endCountdownTime 100 and an entry of 5, the next
                // countdown ends at 105. The array needs an entry at that index.
                BattleConfig battleConfig = _matchmakingController.battleConfig;

                //Update endCountdown local time with serverTime + time that the loadRoomCountdown will execute before showing next popup
                lobbySystem.model.endCountdownTime += battleConfig.lobby.step_countdowns[(int)LobbySystem.eLobbyStep.PLAYER_LOADED];

                LoadLobby();
            }
            else
            {
                Fsm.Event("HasReconnected");
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The lobby load is handed to the controller's wait handler, and the action finishes
        /// without waiting for it.
        /// </summary>
        private void LoadLobby()
        {
            MatchmakingWaitPopup matchmakingWaitPopup = _matchmakingController.menuProvider.GetMenuNow<MatchmakingWaitPopup>("MatchmakingWaitPopup");

            _matchmakingController.waitMatchamakingHandler.LoadLobby();

            Finish();
        }

        #endregion
    }

    /// <summary>
    /// On character selection, loads the match once everyone has chosen or the countdown expired,
    /// and finishes only after the local player reaches MATCH_LOADED.
    /// </summary>
    [ActionCategory("KillShow")]
    public class HandleDisconnectSelectCharacterMenu : FsmStateAction
    {
        #region Members

        private MatchmakingController _matchmakingController;
        /// <summary>
        /// Set by LoadMatch and cleared when WaitUntilLoad completes.
        /// </summary>
        private Coroutine _waitUntilLoadCoroutine;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();
            Debug.LogError("HandleDisconnectSelectCharacterMenu matchmakingStep: " + _matchmakingController.matchmakingStep);
            if (_matchmakingController.matchmakingStep != MatchmakingController.eMatchmakingStep.SELECT_CHARACTER_MENU)
            {
                Finish();
                return;
            }
            LobbySystem lobbySystem = _matchmakingController.lobbySystem;
            Debug.LogError("lobbySystem.model.networkRoomLobbyStep: " + (LobbySystem.eLobbyStep)lobbySystem.model.networkRoomLobbyStep);
            RoomPlayerModel localPlayerModel = lobbySystem.model.localPlayer;

            // Past ALL_CHARACTERS_SELECTED the match is loaded directly; exactly at that step the
            // load countdown is started instead.
            if (lobbySystem.model.networkRoomLobbyStep > (int)LobbySystem.eLobbyStep.ALL_CHARACTERS_SELECTED)
            {
                LoadMatch(localPlayerModel);
            }
            else if (lobbySystem.model.networkRoomLobbyStep == (int)LobbySystem.eLobbyStep.ALL_CHARACTERS_SELECTED)
            {
                //Show countdown before load match
                SelectCharacterMenu selectCharacterMenu = _matchmakingController.menuProvider.GetMenuNow<SelectCharacterMenu>("SelectCharacterMenu");
                // This branch neither finishes nor fires an event, so the action stays active
                // while the countdown runs.
                selectCharacterMenu.StartLoadMatchCountdown();
            }
            else if (PhotonNetwork.time >= lobbySystem.model.endCountdownTime)
            {
                LoadMatch(localPlayerModel);
            }
            else
            {
                Fsm.Event("HasReconnected");
            }
        }

        #endregion

        #region Private methods

        private void LoadMatch(RoomPlayerModel localPlayerModel)
        {
            Debug.LogError("LoadMatch");
            SelectCharacterMenu selectCharacterMenu = _matchmakingController.menuProvider.GetMenuNow<SelectCharacterMenu>("SelectCharacterMenu");
            selectCharacterMenu.LoadMatch();

            //Wait until loaded match
            _waitUntilLoadCoroutine = StartCoroutine(WaitUntilLoad(localPlayerModel));
        }

        /// <summary>
        /// Polls the local player's lobby step each frame and finishes once it reaches
        /// MATCH_LOADED; until then the action stays active.
        /// </summary>
        private IEnumerator WaitUntilLoad(RoomPlayerModel localPlayerModel)
        {
            int matchLoadedLobbyStep = (int)LobbySystem.eLobbyStep.MATCH_LOADED;

            while(localPlayerModel.lobbyStep.Value < matchLoadedLobbyStep)
                yield return null;

            _waitUntilLoadCoroutine = null;
            Finish();
        }

        #endregion
    }

    /// <summary>
    /// Turns off master client logic on a client that had been master. It then fires Error when
    /// matchmakingStep is NONE and finishes on any other step.
    /// </summary>
    [ActionCategory("KillShow")]
    public class HandleFailedToConnect : FsmStateAction
    {
        #region Members

        private MatchmakingController _matchmakingController;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();

            //If this client is master, then it is hostError, else Finish
            Debug.LogWarning("HandleFailedToConnect wasMasterClient: " + _matchmakingController.masterClientSystem.wasMasterClient);

            if (_matchmakingController.masterClientSystem.wasMasterClient)
                _matchmakingController.masterClientSystem.DisableMasterClientLogic();
            
            if(_matchmakingController.matchmakingStep == MatchmakingController.eMatchmakingStep.NONE)
            {
                Fsm.Event("Error");
                return;
            }

            Finish();
        }

        #endregion
    }

    /// <summary>
    /// The party host searches for a random room that matches filters built from its room options.
    /// Other party members join the host's room by the name stored in the network model.
    /// </summary>
    [ActionCategory("KillShow")]
    public class JoinMatchRoom : FsmStateAction
    {
        #region Members

        private MatchmakingController _matchmakingController;

        #endregion

        #region Unity or MonoBehaviour methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();
            var realtimeNetworkController = _matchmakingController.realtimeNetworkController;

            if (_matchmakingController.lobbySystem.IsPartyHost())
            {
                //Get MatchmakingStaticModel to get randomRoomOptions and create room
                var matchmakingStaticModel = _matchmakingController.gameStaticModel.GetMatchmaking("default");
                var roomOptions = _matchmakingController.CreateRoomOptions(matchmakingStaticModel, out var typedLobby);

                LobbySystem lobbySystem = _matchmakingController.lobbySystem;
                // C0 to C4 must exist in the custom room properties as boxed ints, or these
                // unboxing casts throw.
                int c0 = (int)roomOptions.CustomRoomProperties["C0"];
                int c1 = (int)roomOptions.CustomRoomProperties["C1"];
                int c2 = (int)roomOptions.CustomRoomProperties["C2"];
                int c3 = (int)roomOptions.CustomRoomProperties["C3"];
                int c4 = (int)roomOptions.CustomRoomProperties["C4"];
                // With three party members this gives 4, counting the local player.
                int maxPlayers = lobbySystem.model.partyPlayers.Count + 1; //Plus local player

                //Get lobby filters
                string[] lobbyFilters = new string[matchmakingStaticModel.lobby_filters.Length];
                for (int i = 0; i < lobbyFilters.Length; i++)
                {
                    string filter = matchmakingStaticModel.lobby_filters[i];
                    // Each filter is a format string in which {0} to {4} take C0 to C4 and {5}
                    // takes maxPlayers, so with three party members {5} becomes 4.
                    lobbyFilters[i] = string.Format(filter, c0, c1, c2, c3, c4, maxPlayers);
                }

                realtimeNetworkController.JoinRandomRoom(roomOptions, typedLobby, lobbyFilters, null);
            }
            else
            {
                //Find room name in order to join local player in same room where party host is
                string roomName = realtimeNetworkController.model.roomName;

                realtimeNetworkController.JoinRoom(roomName);
            }

            // Finishes as soon as the join request is issued, without waiting for the result.
            Finish();
        }

        #endregion
    }

    /// <summary>
    /// Copies the inspector value into the controller's isTryingToReconnect, which FailToReconnect
    /// reads to decide whether to show the connection-failed popup.
    /// </summary>
    [ActionCategory("KillShow")]
    public class SetTryingToReconnect : FsmStateAction
    {
        #region Inspector Members

        public FsmBool shouldTry;

        #endregion

        #region Members

        private MatchmakingController _matchmakingController;

        #endregion

        #region Unity or Monobehaviour Methods

        public override void OnEnter()
        {
            _matchmakingController = Owner.GetComponent<MatchmakingController>();

            _matchmakingController.isTryingToReconnect = shouldTry.Value;

            Finish();
        }

        #endregion
    }
}
