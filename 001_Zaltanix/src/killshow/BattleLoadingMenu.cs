/*
 * Runs the battle loading screen between matchmaking and gameplay. When the in-animation starts,
 * it marks the matchmaking step, registers lobby callbacks, fills one widget per team, and
 * switches the music and quality level. Once the lobby reports the match loaded, a coroutine polls
 * BattleConfig until the battle start data resolves. On success it runs the ready step; on failure
 * it raises a sync error event. The ready step waits for the local character or master status,
 * then initializes the battle and marks the player MATCH_READY. When the lobby asks to show the
 * map, the battle starts and BattleMenu replaces this menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Zaltanix.Messaging;
using Zaltanix.Kernel;
using Zaltanix.Core.Game.Utils;

namespace zaltanix.killshow
{
    /// <summary>
    /// _menuProvider and _menuController, used in ShowMap, are not declared here and come from
    /// KillShowBasicMenu.
    /// </summary>
    public class BattleLoadingMenu : KillShowBasicMenu
    {
        [Inject]
        private BattleController _battleController;
        [Inject]
        private LobbySystem _lobbySystem;
        [Inject]
        private IMessageBusGlobalSubscriber _messageBus;
        [Inject]
        private MatchmakingController _matchmakingController;
        [Inject]
        private GameController _gameController;
        [Inject]
        private FMODAudioSystem _fmodAudioSystem;
        [Inject]
        private InputSystem _inputSystem;

        public RectTransform loadingIconTransform;

        public LoadingTeamWidget[] teamWidgets;

        /// <summary>
        /// Quality level name applied through UIUtil.SetQualityLevel each time the in-animation
        /// starts.
        /// </summary>
        private const string QUALITY_LEVEL = "KillShow";
        /// <summary>
        /// Coroutine handles let a restart stop the previous run first; null means there is nothing
        /// to stop.
        /// </summary>
        private Coroutine _waitForBattleStartDataCoroutine = null;
        private Coroutine _waitReadyMatchCoroutine = null;

        /// <summary>
        /// The callbacks registered here are set back to null in OnOutAnimationFinish.
        /// </summary>
        public void OnInAnimationStart()
        {
            // Set battle matchmaking step.
            _matchmakingController.matchmakingStep = MatchmakingController.eMatchmakingStep.BATTLE_LOADING_MENU;

            // Register callbacks.
            _lobbySystem.matchLoadedCallback = OnMatchLoaded;
            _lobbySystem.showMapCallback = OnShowMap;

            _gameController.uiBackground.SetActive(true);

            Debug.LogError("roomName: " + PhotonNetwork.room.Name + ", userId: " + PhotonNetwork.player.UserId);
            // Set player widgets.
            for (int i = 0; i < _lobbySystem.model.teams.Count; i++)
            {
                TeamModel teamModel = _lobbySystem.model.teams[i];
                LoadingTeamWidget widget = teamWidgets[i];
                widget.SetTeamModel(teamModel);
                widget.Show();
            }

            _fmodAudioSystem.SetMusicMode(FMODAudioSystem.eMusicMode.MATCH_FOUND);

            UIUtil.SetQualityLevel(QUALITY_LEVEL);
        }

        /// <summary>
        /// Dropping the handles makes the next start skip StopCoroutine on them.
        /// </summary>
        public void OnOutAnimationFinish()
        {
            _waitForBattleStartDataCoroutine = null;
            _waitReadyMatchCoroutine = null;
            _lobbySystem.remotePlayerDisconnectedCallback = null;
            _lobbySystem.matchLoadedCallback = null;
            _lobbySystem.showMapCallback = null;

            _gameController.uiBackground.SetActive(false);
        }

        private void Update()
        {
            // Spins 100 degrees per second around z; a 0.02 s frame turns the icon 2 degrees.
            loadingIconTransform.Rotate(Vector3.forward * 100 * Time.deltaTime);
        }

        void OnMatchLoaded()
        {
            Debug.LogError("OnMatchLoaded");
            StartWaitforBattleStartData();
        }

        public void StartWaitforBattleStartData()
        {
            // Stopping the earlier poll keeps two polls from both calling ReadyMatch.
            if (_waitForBattleStartDataCoroutine != null)
            {
                StopCoroutine(_waitForBattleStartDataCoroutine);
                _waitForBattleStartDataCoroutine = null;
            }

            _waitForBattleStartDataCoroutine = StartCoroutine(WaitForBattleStartData());
        }

        IEnumerator WaitForBattleStartData()
        {
            Debug.LogError("WaitForBattleStartData");
            // Wait for BattleStartData.
            BattleConfig battleConfig = zaltanix.injection.InjectionSystem.Zenject.Resolve<BattleConfig>();
            // Checks once per frame; any status other than WAITING or NONE ends the wait.
            while (battleConfig.battleStartDataReceived == BattleConfig.eDataStatus.WAITING ||
                   battleConfig.battleStartDataReceived == BattleConfig.eDataStatus.NONE)
            {
                yield return null;
            }

            // SUCCESS leads to ReadyMatch; every other final status raises SyncErrorEvent.
            if (battleConfig.battleStartDataReceived == BattleConfig.eDataStatus.SUCCESS)
            {
                Debug.LogError("ReadyMatch");
                ReadyMatch();
            }
            else
            {
                #region Sync error
                Debug.LogError("FAIL WaitForBattleStartData");

                _messageBus.Notify(new zaltanix.corebase.SyncErrorEvent());
                #endregion
            }
        }

        public void ReadyMatch()
        {
            StopWaitReadyMatch();
            _waitReadyMatchCoroutine = StartCoroutine(WaitReadyMatch());

        }

        private void StopWaitReadyMatch()
        {
            if (_waitReadyMatchCoroutine != null)
            {
                StopCoroutine(_waitReadyMatchCoroutine);
                _waitReadyMatchCoroutine = null;
            }
        }

        private IEnumerator WaitReadyMatch()
        {
            // If room migration, call ServerCreateCharacterEntities() and then wait 3 seconds before initializing to give other players some time to dispose their character.
            bool wasMasterClient = PhotonNetwork.isMasterClient;

            // A master client skips the loop; other clients re-check once per second until their
            // local character exists.
            while (!PhotonNetwork.isMasterClient && _inputSystem.localCharacter == null)
            {
                yield return new WaitForSeconds(1f);
            }

            // True only when this client became master during the wait loop.
            if (wasMasterClient == false && PhotonNetwork.isMasterClient == true)
            {
                _lobbySystem.ServerCreateCharacterEntities();
                yield return new WaitForSeconds(3f);
            }

            // The battle is initialized before the lobby step moves to MATCH_READY.
            _battleController.InitializeBattle();
            _lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.MATCH_READY);
        }

        void OnShowMap()
        {
            ShowMap();
        }

        public void ShowMap()
        {
            Debug.LogError("ShowMap");
            // The step is set to GAMEPLAY before StartBattle. The menu is fetched asynchronously
            // and shown as the main menu in the callback.
            _matchmakingController.matchmakingStep = MatchmakingController.eMatchmakingStep.GAMEPLAY;
            _battleController.StartBattle();
            _menuProvider.GetMenu<BattleMenu>("BattleMenu", (BattleMenu menu) =>
            {
                _menuController.ShowMainMenu(menu, true);
            });
        }
    }
}
