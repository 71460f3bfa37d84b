/*
 * Runs the character-pick screen between matchmaking and battle loading. On each show it records
 * layout positions once, registers three lobby callbacks, fills the teammate widgets, starts the
 * pick countdown and reselects the last confirmed character stored in PlayerPrefs. Clicking a
 * character sends its template and arsenal to the lobby and builds a preview. Confirming, either
 * by button or when the lobby starts the load countdown, slides the frame aside, saves the pick,
 * stops the pick countdown and starts the load countdown. The lobby's load callback then enters
 * the battle loading scene. Both countdowns read the same endCountdownTime from the lobby model.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.kernel;
using DG.Tweening;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class SelectCharacterMenu : KillShowBasicMenu
    {
        /// <summary>
        /// Scene references assigned in the inspector; the RectTransforms below are the ones the
        /// select and confirm animations move.
        /// </summary>
        public SelectCharacterScroller selectCharacterScroller;
        public SelectedTeamCharacterWidget[] teamCharacterWidgets;
        public SelectSkinsWidget selectSkinsWidget;
        public SelectedMatchCharacterWidget selectedMatchCharacterWidget;
        public MatchCountdownWidget matchCountdownWidget;
        public TextMeshProUGUI countdownLabel;
        public RectTransform charactersFrameTransform;
        public RectTransform selectedCharacterContainerTransform;
        public RectTransform selectorTransform;
        public RectTransform topLeftSquareTransform;
        public RectTransform bottomRightSquareTransform;
        public CharacterPreviewWidget characterPreviewWidget;

        [Inject]
        private Kernel _kernel;
        
        [Inject]
        private LobbySystem _lobbySystem;
        
        [Inject]
        private IAssetProvider _assetProvider;
        
        [Inject(Id = "localplayer")]
        private UserModel _userModel;
        
        [Inject]
        private MatchmakingController _matchmakingController;
        
        [Inject]
        private BattleConfig _battleConfig;
        
        [Inject]
        private Zaltanix.Core.Analytics.IAnalyticsProvider _analyticsProvider;
        
        private const float CHARACTERS_FRAME_TWEEN_DURATION = 0.1f;
        private const float SELECTED_CHARACTER_CONTAINER_TWEEN_DURATION = 0.1f;
        private const float SQUARE_TWEEN_DURATION = 0.2f;
        /// <summary>
        /// Degrees per second that Update turns the selector around Z, so a full turn takes 72
        /// seconds.
        /// </summary>
        private const float ROTATION_SPEED = 5;
        /// <summary>
        /// PlayerPrefs key that keeps the last confirmed character id across sessions.
        /// </summary>
        private const string KEY_PREVIOUS_SELECTED_CHARACTER = "PreviousSelectedCharacter";
        /// <summary>
        /// Id used by SelectPreviousCharacter when nothing is stored yet.
        /// </summary>
        private const string DEFAULT_SELECTED_CHARACTER = "blaze";

        /// <summary>
        /// Widget highlighted by a click. It stays null until the player picks, including after a
        /// random pick in StartLoadMatchCountdown.
        /// </summary>
        private SelectCharacterWidget _selectedCharacterWidget;

        /// <summary>
        /// Handles kept so the Stop methods can cancel the countdowns. Null means the countdown is
        /// not running.
        /// </summary>
        private Coroutine _refreshCharacterCountdownCoroutine;
        private Coroutine _refreshLoadMatchCountdownCoroutine;

        /// <summary>
        /// Resting positions captured on the first show. DoConfirmCharacterAnimation tweens away
        /// from them, and later shows and animations restore them.
        /// </summary>
        private Vector3 _originalCharactersFramePosition;
        private Vector3 _originalTopLeftSquarePosition;
        private Vector3 _originalBottomRightSquarePosition;
        private Vector3 _originalSelectedCharacterContainerPosition;
        private Vector3 _originalSelectedMatchCharacterWidgetPosition;

        private Image _selectorImage;

        /// <summary>
        /// Ensures the positions are captured only once, before any tween has moved the transforms.
        /// </summary>
        private bool _isMenuInitialized;

        public string previousSelectedCharacter
        {
            get
            {
                // With a null default this returns null when the key was never written, which
                // SelectPreviousCharacter treats as empty.
                return PlayerPrefs.GetString(KEY_PREVIOUS_SELECTED_CHARACTER, null);
            }
            set
            {
                PlayerPrefs.SetString(KEY_PREVIOUS_SELECTED_CHARACTER, value);
            }
        }

        public void OnInAnimationStart()
        {
            // On later shows these transforms may still sit where the confirm tweens left them, so
            // capturing again would store wrong positions.
            if (!_isMenuInitialized)
            {
                _isMenuInitialized = true;

                _originalCharactersFramePosition = charactersFrameTransform.anchoredPosition;
                _originalTopLeftSquarePosition = topLeftSquareTransform.anchoredPosition;
                _originalBottomRightSquarePosition = bottomRightSquareTransform.anchoredPosition;
                _originalSelectedCharacterContainerPosition = selectedCharacterContainerTransform.anchoredPosition;
                _originalSelectedMatchCharacterWidgetPosition = selectedMatchCharacterWidget.rectTransform.anchoredPosition;
                
                _selectorImage = selectorTransform.GetComponent<Image>();
            }
            
            _matchmakingController.matchmakingStep = MatchmakingController.eMatchmakingStep.SELECT_CHARACTER_MENU;
            
            // Only the master client sends this, so a room produces one player-count event in this
            // mode instead of one per client.
            if (_battleConfig.gameModeId == "Team2v2v2" &&
                PhotonNetwork.isMasterClient)
            {
                int numPlayers = _lobbySystem.model.playersByActorId.Count;
                DesignEvent createGameEvent = new DesignEvent(
                    "PLAYER:PLAYERS_PER_GAME", null, null, numPlayers
                );

                _analyticsProvider.SendEvent(createGameEvent);
            }
            
            _selectorImage.gameObject.SetActive(true);
            
            // Clearing the selection makes the reselect at the end count as a first pick, so the
            // skins and match widgets are shown and the select animation plays.
            _selectedCharacterWidget = null;

            selectCharacterScroller.SetClickCallback(OnCharacterCellViewClick);
            selectCharacterScroller.SetSortingOrder(canvas.sortingOrder);
            selectCharacterScroller.Show();
            
            selectedMatchCharacterWidget.Hide();
            selectSkinsWidget.Hide();
            
            matchCountdownWidget.Hide();
            
            // Kept hidden until DoSelectCharacterAnimation activates it on the first pick.
            selectedCharacterContainerTransform.gameObject.SetActive(false);
            
            // These callbacks are cleared again in OnOutAnimationFinish so the lobby does not call
            // into a hidden menu.
            _lobbySystem.startCharacterSelectionCallback = OnStartCharacterSelection;
            _lobbySystem.startLoadMatchCountdownCallback = OnStartLoadMatchCountdown;
            _lobbySystem.loadMatchCallback = OnLoadMatch;

            LobbyModel lobbyModel = _lobbySystem.model;
            int localTeamId = lobbyModel.localPlayer.teamId;
            TeamModel localTeamModel = lobbyModel.teams[localTeamId];
            // Teammates map to widgets by index, so teamCharacterWidgets needs at least as many
            // entries as the local team has players.
            for (int ii = 0; ii < localTeamModel.players.Count; ii++)
            {
                RoomPlayerModel roomPlayerModel = localTeamModel.players[ii];
                SelectedTeamCharacterWidget teamCharacterWidget = teamCharacterWidgets[ii];
                teamCharacterWidget.SetPlayerModel(roomPlayerModel);
                teamCharacterWidget.Show();
            }

            _refreshCharacterCountdownCoroutine = StartCoroutine(RefreshCharacterCountdown());
            
            // Puts back the frame and match widget that a previous confirm slid aside.
            charactersFrameTransform.anchoredPosition = _originalCharactersFramePosition;
            selectedMatchCharacterWidget.rectTransform.anchoredPosition = _originalSelectedMatchCharacterWidgetPosition;

            _selectorImage.sprite = _assetProvider.ProvideResourceByName<Sprite>("UIRaw/selector_character_matchmaking");
            
            characterPreviewWidget.Show();
            characterPreviewWidget.DisableControls();

            // Runs last because it searches the scroller's active cell views, which exist only
            // after Show.
            SelectPreviousCharacter();
        }

        private void SelectPreviousCharacter()
        {
            string characterId = previousSelectedCharacter;
            // Covers both a missing key (null) and an empty stored id.
            if (string.IsNullOrEmpty(characterId))
            {
                characterId = DEFAULT_SELECTED_CHARACTER;
            }
            // Only active cell views are searched. If the stored id is not among them, no
            // character is selected and the countdown path may pick one at random.
            for (int ii = 0; ii < selectCharacterScroller.enhancedScroller.activeCellViews.Count; ii++)
            {
                SelectCharacterRowCellView cellView = selectCharacterScroller.enhancedScroller.activeCellViews[ii] as SelectCharacterRowCellView;
                for (int jj = 0; jj < cellView.characterWidgets.Length; jj++)
                {
                    SelectCharacterWidget characterWidget = cellView.characterWidgets[jj];
                    if (characterWidget.staticModel.id == characterId)
                    {
                        // Goes through the normal click path, so the lobby is told about the
                        // character and the preview is built, as with a real click.
                        OnCharacterCellViewClick(characterWidget);
                        return;
                    }
                }
            }
        }

        public void OnOutAnimationStart()
        {
            characterPreviewWidget.DisableControls();
            
            // Stops both countdowns so they do not keep writing labels or playing the tick sound
            // after the menu leaves.
            StopRefreshCharacterCountdown();
            StopRefreshLoadMatchCountdown();
        }

        public void OnOutAnimationFinish()
        {
            characterPreviewWidget.Hide();
            
            // Clears the sprite so the hidden selector no longer holds it.
            _selectorImage.sprite = null;
            _selectorImage.gameObject.SetActive(false);
            
            _lobbySystem.startCharacterSelectionCallback = null;
            _lobbySystem.startLoadMatchCountdownCallback = null;
            _lobbySystem.loadMatchCallback = null;
            
            _selectedCharacterWidget = null;

            selectCharacterScroller.Hide();
            selectedMatchCharacterWidget.Hide();
            
            matchCountdownWidget.Hide();
        }

        private void OnStartCharacterSelection()
        {
            RoomPlayerModel localroomPlayerModel = _lobbySystem.model.localPlayer;
            // Clears the local highlight only when the lobby reports no template for the local
            // player while one is still highlighted. This keeps the screen in step with a
            // lobby-side reset.
            if (
                string.IsNullOrEmpty(localroomPlayerModel.characterTemplateId.Value)
           && _selectedCharacterWidget != null)
            {
                _selectedCharacterWidget.Deselect();
                _selectedCharacterWidget = null;
                
                selectedMatchCharacterWidget.Hide();
                selectSkinsWidget.Hide();
            }
        }

        private void OnCharacterCellViewClick(SelectCharacterWidget characterWidget)
        {
            // Clicking the highlighted character again is ignored, so the lobby and preview are
            // not updated twice.
            if (_selectedCharacterWidget == characterWidget)
            {
                return;
            }

            bool hadSelectedCharacter = _selectedCharacterWidget != null;
            if (hadSelectedCharacter)
            {
                _selectedCharacterWidget.Deselect();
                _selectedCharacterWidget = null;
            }
            
            _selectedCharacterWidget = characterWidget;
            _selectedCharacterWidget.Select();
            
            selectSkinsWidget.SetCharacterModel(_selectedCharacterWidget.model);
            
            selectedMatchCharacterWidget.SetCharacterModel(_selectedCharacterWidget.model);
            
            // The widgets and the square animation are shown only on the first pick. Later picks
            // only swap the models the widgets display.
            if (!hadSelectedCharacter)
            {
                selectSkinsWidget.Show();
                
                selectedMatchCharacterWidget.Show();

                DoSelectCharacterAnimation();
            }
            
            SelectCharacter(_selectedCharacterWidget.model);
        }

        private void SelectCharacter(CharacterModel characterModel)
        {
            // The lobby gets the template id and an array built from the character's arsenal.
            _lobbySystem.SetPlayerCharacter(characterModel.TemplateId, characterModel.dynamicModel.arsenal.ToArray());
            
            characterPreviewWidget.CreatePreviewCharacter(characterModel);
        }

        public void OnSelectCharacterButtonClick()
        {
            // A manual confirm marks the player ready before the lobby's own countdown start
            // arrives.
            _lobbySystem.SetPlayerLobbyStep(LobbySystem.eLobbyStep.CHARACTER_READY);
            
            DoConfirmCharacterAnimation();
            _refreshLoadMatchCountdownCoroutine = StartCoroutine(RefreshLoadMatchCountdown());
        }

        private void OnStartLoadMatchCountdown()
        {
            StartLoadMatchCountdown();
        }
        
        public void StartLoadMatchCountdown()
        {
            // No manual pick yet: choose a random character. Random.Range with ints excludes the
            // upper bound, so 4 models give an index of 0 to 3. An empty list would throw here.
            if (_selectedCharacterWidget == null)
            {
                int characterIndex = Random.Range(0, selectCharacterScroller.characterModels.Count);
                CharacterModel characterModel = selectCharacterScroller.characterModels[characterIndex];
                
                selectedMatchCharacterWidget.SetCharacterModel(characterModel);
                
                selectedMatchCharacterWidget.Show();
                
                DoSelectCharacterAnimation();
                
                SelectCharacter(characterModel);
            }
            
            characterPreviewWidget.DisableControls();
            
            // The confirm animation runs only while the local lobby step value is under 5, so a
            // player who has already confirmed is not animated again.
            if (_lobbySystem.model.localPlayer.lobbyStep.Value < 5)
            {
                DoConfirmCharacterAnimation();
            }
            
            // Stops any load countdown already running, for example one started by the confirm
            // button, before starting it again.
            StopRefreshLoadMatchCountdown();
            
            _refreshLoadMatchCountdownCoroutine = StartCoroutine(RefreshLoadMatchCountdown());
        }

        private void OnLoadMatch()
        {
            LoadMatch();
        }
        
        public void LoadMatch()
        {
            _matchmakingController.matchmakingStep = MatchmakingController.eMatchmakingStep.BATTLE_LOADING_MENU;
            
            // Shows zero at once instead of waiting for a coroutine frame.
            matchCountdownWidget.countdownLabel.text = "0";
            
            // The local room player is initialized and battle start is sent before the scene
            // change that hides this menu.
            _lobbySystem.InitializeLocalRoomPlayer();
            
            _lobbySystem.SendCallBattleStart();
            
            // Uses the first UI element registered under this name, so at least one must exist.
            var UIelements = UIManager.GetUiElements("BattleLoadingScreen");
            LoadingScreen loadingScreenWidget = UIelements[0].GetComponent<LoadingScreen>();
            _kernel.EnterScene(2, loadingScreenWidget);
        }

        private IEnumerator RefreshCharacterCountdown()
        {
            int lastSound = 1000;
            while (PhotonNetwork.time < _lobbySystem.model.endCountdownTime)
            {
                // Time left is ceiled, so 3.2 seconds shows as 4 and the label reads 1 during the
                // final second.
                float timeLeftFloat = (float)(_lobbySystem.model.endCountdownTime - PhotonNetwork.time);
                int timeLeft = Mathf.CeilToInt(timeLeftFloat);
                countdownLabel.text = timeLeft.ToString();
                
                // lastSound starts at 1000, so the first frame ticks. After that the tick plays
                // once each time the ceiled value drops, for example 3 at 2.4 seconds and 2 at 1.9
                // seconds.
                if(timeLeft < lastSound){
                    lastSound = timeLeft;
                    killshow.sound.SoundData.UISound("event:/Sound/UI/ui_countdown", string.Empty);
                }
                yield return null;
            }

            // The loop never shows 0, because the ceiling of a positive time is at least 1. This
            // line sets it once the time has run out, or at once if it already had.
            countdownLabel.text = "0";
        }
        
        private void StopRefreshCharacterCountdown()
        {
            if (_refreshCharacterCountdownCoroutine != null)
            {
                StopCoroutine(_refreshCharacterCountdownCoroutine);
                _refreshCharacterCountdownCoroutine = null;
            }
        }
        
        /// <summary>
        /// Same timing and tick rule as RefreshCharacterCountdown, written to the match countdown
        /// widget instead.
        /// </summary>
        private IEnumerator RefreshLoadMatchCountdown()
        {
            int lastSound = 1000;
            while (PhotonNetwork.time < _lobbySystem.model.endCountdownTime)
            {
                float timeLeftFloat = (float)(_lobbySystem.model.endCountdownTime - PhotonNetwork.time);
                int timeLeft = Mathf.CeilToInt(timeLeftFloat);
                matchCountdownWidget.countdownLabel.text = timeLeft.ToString();
                
                if(timeLeft < lastSound){
                    lastSound = timeLeft;
                    killshow.sound.SoundData.UISound("event:/Sound/UI/ui_countdown", string.Empty);
                }
                
                yield return null;
            }

            matchCountdownWidget.countdownLabel.text = "0";
        }

        private void StopRefreshLoadMatchCountdown()
        {
            if (_refreshLoadMatchCountdownCoroutine != null)
            {
                StopCoroutine(_refreshLoadMatchCountdownCoroutine);
                _refreshLoadMatchCountdownCoroutine = null;
            }
        }

        private void Update()
        {
            // Turns the selector every frame while this component is enabled, scaled by frame time
            // so the speed does not depend on frame rate.
            selectorTransform.Rotate(Vector3.forward * ROTATION_SPEED * Time.deltaTime);
        }

        private void DoSelectCharacterAnimation()
        {
            selectedCharacterContainerTransform.gameObject.SetActive(true);
            
            Vector3 topLeftSquarePosition = _originalTopLeftSquarePosition;
            // The top-left square jumps 900 units left and 1300 up, then snaps back to rest over
            // 0.2 s. The bottom-right square mirrors this.
            topLeftSquarePosition.x -= 900f;
            topLeftSquarePosition.y += 1300;
            topLeftSquareTransform.anchoredPosition = topLeftSquarePosition;
            topLeftSquareTransform.DOAnchorPos(_originalTopLeftSquarePosition, SQUARE_TWEEN_DURATION, true);
            
            Vector3 bottomRightSquarePosition = _originalBottomRightSquarePosition;
            bottomRightSquarePosition.x += 900f;
            bottomRightSquarePosition.y -= 1300;
            bottomRightSquareTransform.anchoredPosition = bottomRightSquarePosition;
            bottomRightSquareTransform.DOAnchorPos(_originalBottomRightSquarePosition, SQUARE_TWEEN_DURATION, true);
            
            // Resets the container, which the confirm animation may have moved to x = 0.
            selectedCharacterContainerTransform.anchoredPosition = _originalSelectedCharacterContainerPosition;
        }

        private void DoConfirmCharacterAnimation()
        {
            // Only a clicked pick is saved. A random pick leaves _selectedCharacterWidget null and
            // is not stored.
            if (_selectedCharacterWidget != null)
            {
                previousSelectedCharacter = _selectedCharacterWidget.staticModel.id;
            }
            
            // Half the frame's width. A width of 800 gives 400, so the frame slides to x = -400.
            float charactersFrameXSize = charactersFrameTransform.sizeDelta.x / 2f;
            if (SetCanvasBounds.IsIphoneXResolution())
            {
                // On iPhone X resolutions the frame goes to a fixed -360 over the square duration
                // instead.
                charactersFrameTransform.DOAnchorPosX(-360f, SQUARE_TWEEN_DURATION, true);
            }
            else
            {
                charactersFrameTransform.DOAnchorPosX(-charactersFrameXSize, CHARACTERS_FRAME_TWEEN_DURATION, true);
            }

            // The match widget moves by the same amount as the frame. For a widget at 500,
            // half-width 400 and frame at 100, it goes to 0.
            float selectedMatchXPosition = _originalSelectedMatchCharacterWidgetPosition.x - charactersFrameXSize - _originalCharactersFramePosition.x;
            selectedMatchCharacterWidget.rectTransform.DOAnchorPosX(selectedMatchXPosition, CHARACTERS_FRAME_TWEEN_DURATION, true);
            
            Vector3 selectedCharacterContainerPosition = _originalSelectedCharacterContainerPosition;
            // Keeps the container's original y and centres it horizontally.
            selectedCharacterContainerPosition.x = 0;
            selectedCharacterContainerTransform.DOAnchorPos(selectedCharacterContainerPosition, SELECTED_CHARACTER_CONTAINER_TWEEN_DURATION, true);
            
            selectSkinsWidget.Hide();
            
            // The pick countdown stops here because the match countdown replaces it.
            StopRefreshCharacterCountdown();
            
            matchCountdownWidget.Show();
        }
    }
}
