/*
 * Drives the battle HUD for the local character. OnInAnimationStart binds the character's attack
 * model to the skill and arsenal widgets, fills the team status widgets, subscribes to the
 * remaining-player count, starts a latency poll and either runs a networked start countdown or
 * starts the match at once. StartMatch makes the widgets interactable, switches the music to
 * combat, enables AI on the master client and subscribes the round timer. OnOutAnimationStart
 * stops the coroutines and the tween, and OnOutAnimationFinish (also run from OnDestroy) hides the
 * widgets and disposes the subscriptions. Skill widget callbacks track the pressed widget so the
 * cancel zone can cancel or resume its skill and recolour the aim joystick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using zaltanix.killshow.actions;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.gameeditor;
using zaltanix.corebase;
using zaltanix.killshow.sound;
using DG.Tweening;
using UniRx;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow {
    public class BattleMenu : KillShowBasicMenu {
        /// <summary>
        /// Pairs a tutorial joystick type with its object. The ActiveTutorialJoystick and
        /// DeactiveTutorialJoystick methods toggle every entry whose type matches, so several
        /// objects can share one type.
        /// </summary>
        [Serializable] public class JoystickGameObject {
            public TYPE_JOYSTICK_TUTORIAL typeJoystick;
            public GameObject go;
        }

        /// <summary>
        /// Holds the remaining-players subscription made in OnInAnimationStart and the time-left
        /// subscription made in StartMatch. OnOutAnimationFinish disposes both and clears the list.
        /// </summary>
        private List<IDisposable> _subscriptions = new List<IDisposable>();

        public GameObject container;

        /// <summary>
        /// Card i is bound to skill model i + 3, so the entity needs at least
        /// arsenalCardWidgets.Length + 3 skill models.
        /// </summary>
        public BattleSkillWidget[] arsenalCardWidgets;
        /// <summary>
        /// Only element 0 is bound, to skill model 1, and only it is made interactable.
        /// OnOutAnimationFinish hides every element.
        /// </summary>
        public BattleSkillWidget[] skillWidgets;
        public BattleSkillWidget weaponSkillWidget;
        public BattleSkillWidget ultimateSkillWidget;

        public TextMeshProUGUI timeLeftLabel;
        public GameObject fakeMoveJoystick;

        public Image[] latencyIcons;
        public TextMeshProUGUI latencyLabel;

        public CancelSkillWidget cancelSkillWidget;

        public GameObject easyTouchCanvasObject;
        public TextMeshProUGUI startCountdownLabel;
        public TextMeshProUGUI remainingPlayersLabel;

        public CharacterStatusWidget[] characterStatusWidgets;

        [Inject]
        private AttackSystem _attackSystem;
        [Inject]
        private InputSystem _inputSystem;
        [Inject]
        private HealthSystem _healthSystem;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private IAssetProvider _assetProvider;
        [Inject]
        private GoalSystem _goalSystem;
        [Inject]
        private LobbySystem _lobbySystem;
        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private ColorLibrary _colorLibrary;
        [Inject]
        private MasterClientSystem _masterClientSystem;
        [Inject]
        private BattleConfig _battleConfig;
        [Inject]
        private FMODAudioSystem _fmodAudioSystem;
        [Inject]
        private IAnalyticsProvider _analyticsProvider;
        [Inject]
        private BattleController _battleController;
        [Inject]
        private GameController _gameController;

        /// <summary>
        /// False from OnInAnimationStart until StartMatch. OnStartMatch checks it so the countdown
        /// end and the lobby callback cannot both start the match.
        /// </summary>
        public bool isMatchStarted { get; private set; }

        private const float WIDTH_PER_SQUARE = 16.0f;

        /// <summary>
        /// These are the countdown pop tween timings in seconds. Scale (0.5) runs alongside fade-in
        /// (0.3), then a 0.2 pause and a 0.2 fade-out follow, so each number takes 0.9 s.
        /// </summary>
        private const float SCALE_TWEEN_DURATION = 0.5f;

        private const float FADE_IN_TWEEN_DURATION = 0.3f;

        private const float TWEEN_DELAY = 0.2f;

        private const float OUT_TWEEN_DELAY = 0.2f;
        private Coroutine _updateLatencyCoroutine;

        private Color _goodLatencyColor;
        private Color _badLatencyColor;

        private Color _aimDefaultColor;
        private Color _aimCancelColor;

        /// <summary>
        /// The latency and cancel colours are read from the library once per component. The default
        /// aim colour is re-read on every in-animation because it depends on the team.
        /// </summary>
        private bool _isBarInitialized;

        /// <summary>
        /// These are latency thresholds in milliseconds from the configuration. UpdateLatency scans
        /// them in order, and the count of thresholds the ping exceeds sets how many icons turn
        /// bad.
        /// </summary>
        private int[] _latencyRanges;

        /// <summary>
        /// This is the skill widget currently held down, or null. Cancel-zone enter and exit cancel
        /// or resume its skill.
        /// </summary>
        private BattleButtonWidget _selectedBattleButtonWidget;

        private Coroutine _refreshStartCountdownCoroutine;
        /// <summary>
        /// The sequence is built paused and not auto-killed, so it can be restarted for every
        /// countdown number. OnOutAnimationStart kills it.
        /// </summary>
        private Sequence _startCountdownSequence;

        private MoveController _moveController;
        private AttackModel _attackModel;

        public void OnInAnimationStart() {
            if (!_isBarInitialized) {
                _isBarInitialized = true;
                _goodLatencyColor = _colorLibrary.GetAssociatedColor("latencyGood");
                _badLatencyColor = _colorLibrary.GetAssociatedColor("latencyBad");
                _aimCancelColor = _colorLibrary.GetAssociatedColor("cancelAim");
            }

            // The sequence is rebuilt here because OnOutAnimationStart kills it and nulls it.
            InitTweenSequence();

            // The lobby system can invoke OnStartMatch. The isMatchStarted guard there makes a
            // second trigger harmless.
            _lobbySystem.startMatchCallback = OnStartMatch;

            // InitArsenalCards, InitSkills and SetAimJoystickColor all read _attackModel, so it
            // must be set before they run.
            _attackModel = _inputSystem.localCharacterAttackModel;
            _moveController = _attackModel.moveModel.controller;
            // The local team id indexes the aim colour keys, so the default aim tint follows the
            // team.
            _aimDefaultColor = _colorLibrary.GetAssociatedColor(MoveController.aimWidgetColorKeys[_attackModel.entityModel.teamId]);

            ConfigurationStaticModel configuration = (ConfigurationStaticModel) _gameStaticModel.GetConfiguration();
            _latencyRanges = configuration.latency_ranges;

            InitArsenalCards();
            InitSkills();
            InitTeamStatus();

            IDisposable remainingPlayersSubs = _goalSystem.remainingPlayers.Subscribe(x => SetRemainingPlayers(x));
            _subscriptions.Add(remainingPlayersSubs);

            // Stopping first keeps a repeated in-animation from leaving two latency loops running.
            StopUpdateLatency();
            _updateLatencyCoroutine = StartCoroutine(UpdateLatency());

            _selectedBattleButtonWidget = null;
            SetAimJoystickColor(_aimDefaultColor);

            easyTouchCanvasObject.SetActive(true);

            _inputSystem.Enable();

            isMatchStarted = false;
            // With the countdown enabled, the coroutine calls OnStartMatch when it ends. Otherwise
            // the match starts immediately.
            if (_battleConfig.gameMode.show_start_countdown) {
                _refreshStartCountdownCoroutine = StartCoroutine(RefreshStartCountdown());
            } else {
                StartMatch();
            }
        }

        /// <summary>
        /// Binds callbacks and models to each card but leaves it non-interactable until StartMatch.
        /// During a tutorial the cards are deactivated.
        /// </summary>
        public void InitArsenalCards() {
            EntityModel model = _attackModel.entityModel;

            for (int i = 0; i < arsenalCardWidgets.Length; i++) {
                BattleSkillWidget battleSkillWidget = arsenalCardWidgets[i];

                // Slots 0 to 2 are used by InitSkills as weapon, secondary and ultimate, so the
                // cards start at slot 3. For example, four cards map to skills 3 to 6.
                int skillIndex = i + 3;
                SkillModel skillModel = model.skillModels[skillIndex];

                battleSkillWidget.SetPointerDownCallback(OnSkillWidgetPointerDown);
                battleSkillWidget.SetPointerUpCallback(OnSkillWidgetPointerUp);
                battleSkillWidget.SetCancelCallback(OnSkillWidgetCancel);
                battleSkillWidget.SetAttackModel(_attackModel);
                battleSkillWidget.SetSkillModel(skillModel);
                battleSkillWidget.SetInteractable(false);
                battleSkillWidget.Show();

                if (tutoInitiated) battleSkillWidget.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Maps skill model 0 to the weapon widget, 1 to the secondary widget and 2 to the ultimate
        /// widget, the only one flagged as ultimate. All stay non-interactable until StartMatch.
        /// </summary>
        public void InitSkills() {
            EntityModel model = _attackModel.entityModel;

            BattleSkillWidget secondarySkillWidget = skillWidgets[0];
            SkillModel skillModel = model.skillModels[1];
            secondarySkillWidget.SetPointerDownCallback(OnSkillWidgetPointerDown);
            secondarySkillWidget.SetPointerUpCallback(OnSkillWidgetPointerUp);
            secondarySkillWidget.SetCancelCallback(OnSkillWidgetCancel);
            secondarySkillWidget.SetSkillModel(skillModel);
            secondarySkillWidget.SetAttackModel(_attackModel);
            secondarySkillWidget.SetIsUltimate(false);
            secondarySkillWidget.SetInteractable(false);
            secondarySkillWidget.Show();

            weaponSkillWidget.SetPointerDownCallback(OnSkillWidgetPointerDown);
            weaponSkillWidget.SetPointerUpCallback(OnSkillWidgetPointerUp);
            weaponSkillWidget.SetCancelCallback(OnSkillWidgetCancel);
            weaponSkillWidget.SetSkillModel(model.skillModels[0]);
            weaponSkillWidget.SetAttackModel(_attackModel);
            weaponSkillWidget.SetIsUltimate(false);
            weaponSkillWidget.SetInteractable(false);
            weaponSkillWidget.Show();

            ultimateSkillWidget.SetPointerDownCallback(OnSkillWidgetPointerDown);
            ultimateSkillWidget.SetPointerUpCallback(OnSkillWidgetPointerUp);
            ultimateSkillWidget.SetCancelCallback(OnSkillWidgetCancel);
            ultimateSkillWidget.SetSkillModel(model.skillModels[2]);
            ultimateSkillWidget.SetAttackModel(_attackModel);
            ultimateSkillWidget.SetIsUltimate(true);
            ultimateSkillWidget.SetInteractable(false);
            ultimateSkillWidget.Show();

            // The cancel zone stays hidden until a skill that cannot be held is pressed.
            cancelSkillWidget.SetPointerEnterCallback(OnCancelSkillWidgetPointerEnter);
            cancelSkillWidget.SetPointerExitCallback(OnCancelSkillWidgetPointerExit);
            cancelSkillWidget.Hide();

            // Only the widget objects are deactivated. Their bindings above still apply.
            if (tutoInitiated) {
                secondarySkillWidget.gameObject.SetActive(false);
                weaponSkillWidget.gameObject.SetActive(false);
                ultimateSkillWidget.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Puts the local player in slot 0, then each other teammate in team order, skipping the
        /// local player by roomPlayerId, and hides the remaining slots. For example, with a team of
        /// 3 and 4 widgets, slot 0 is local, slots 1 and 2 are the teammates and slot 3 is hidden.
        /// </summary>
        private void InitTeamStatus() {
            RoomPlayerModel localPlayer = _lobbySystem.model.localPlayer;
            int teamId = _lobbySystem.model.localPlayer.teamId;
            TeamModel teamModel = _lobbySystem.model.teams[teamId];
            int playerCountOnTeam = teamModel.players.Count;

            int statusCount = 0;

            CharacterStatusWidget playerStatusWidget = characterStatusWidgets[statusCount];
            playerStatusWidget.SetCharacterModel(localPlayer.character);
            playerStatusWidget.Show();
            statusCount++;

            for (int i = 0; i < playerCountOnTeam; i++) {
                RoomPlayerModel roomPlayerModel = teamModel.players[i];
                if (roomPlayerModel.roomPlayerId == localPlayer.roomPlayerId) {
                    continue;
                }

                playerStatusWidget = characterStatusWidgets[statusCount];
                playerStatusWidget.SetCharacterModel(roomPlayerModel.character);
                playerStatusWidget.Show();
                statusCount++;
            }

            for (int i = statusCount; i < characterStatusWidgets.Length; i++) {
                playerStatusWidget = characterStatusWidgets[i];
                playerStatusWidget.Hide();
            }
        }

        /// <summary>
        /// Ensures the subscriptions are disposed even if the menu is destroyed without playing its
        /// out animation.
        /// </summary>
        private void OnDestroy() {
            OnOutAnimationFinish();
        }

        /// <summary>
        /// Each frame, this compares Photon network time with the lobby's end countdown time. The
        /// label appears only in the last half of the START step countdown. Whenever the rounded-up
        /// second changes, the label resets and the pop tween replays. For example, with a 6 s step
        /// the label appears under 3 s left, and at 2.4 s it shows Ceil(2.4) = 3.
        /// </summary>
        private IEnumerator RefreshStartCountdown() {
            SoundData.UISound("event:/Sound/UI/ks_crowd_pregame");
            // The start colliders stay active throughout the countdown, and StartMatch turns them
            // off.
            _battleController.mapController.startMatchColliders.SetActive(true);
            // The timer shows the full round duration until StartMatch subscribes to the live time
            // left.
            SetTimeLeft(_battleController.roundDuration);
            startCountdownLabel.gameObject.SetActive(false);
            Transform startCountdownLabelTransform = startCountdownLabel.transform;
            bool _countdownLabelEnabled = false;
            float halfDuration = _battleConfig.lobby.step_countdowns[(int) StepCountdown.START] / 2;
            // Starting at int.MaxValue guarantees the first frame after the label is enabled
            // counts as a change.
            int previousTimeLeft = int.MaxValue;
             while (PhotonNetwork.time < _lobbySystem.model.endCountdownTime) {
                float timeLeftFloat = (float) (_lobbySystem.model.endCountdownTime - PhotonNetwork.time);
                int timeLeft = Mathf.CeilToInt(timeLeftFloat);

                if (!_countdownLabelEnabled && timeLeftFloat < halfDuration) {
                    _countdownLabelEnabled = true;
                    startCountdownLabel.gameObject.SetActive(true);
                }

                if (_countdownLabelEnabled && previousTimeLeft != timeLeft) {
                    startCountdownLabel.text = timeLeft.ToString();
                    startCountdownLabelTransform.localScale = Vector3.zero;
                    startCountdownLabel.alpha = 0;
                    _startCountdownSequence.Restart();
                    _startCountdownSequence.Play(); 
                    
                    previousTimeLeft = timeLeft;
                    SoundData.UISound("event:/Sound/UI/ui_countdown");
                }
                yield return null;
            }
            
            // The label is set to "0" once the countdown ends, but StartMatch hides it right away
            // unless the match had already started.
            startCountdownLabel.text = "0";

            OnStartMatch();
        }

        private void StopRefreshStartCountdown() {
            if (_refreshStartCountdownCoroutine != null) {
                    StopCoroutine(_refreshStartCountdownCoroutine);
                _refreshStartCountdownCoroutine = null;
            }
        }

        private void OnStartMatch() {
            if (isMatchStarted) {
                return;
            }

            StartMatch();
        }

        /// <summary>
        /// This method is public and unguarded, so a direct call restarts the interactable setup
        /// and adds another time-left subscription. OnStartMatch is the guarded path.
        /// </summary>
        public void StartMatch() {
            isMatchStarted = true;
            _battleController.mapController.startMatchColliders.SetActive(false);
            startCountdownLabel.gameObject.SetActive(false);
            _fmodAudioSystem.SetMusicMode(FMODAudioSystem.eMusicMode.COMBAT);
            SetArsenalAsInteractable();
            SetSkillsAsInteractable();

            // AI is enabled only by a client that was the master client.
            if (_masterClientSystem.wasMasterClient) {
                _masterClientSystem.EnableAI();
            }

            // For this game mode only, sends the seconds elapsed since the battle config's start
            // time as a design event.
            if (_battleConfig.gameModeId == "Team2v2v2") {
                float timeToPlay = Time.time - _battleConfig.startMatchTime;
                DesignEvent designEvent = new DesignEvent("PLAYER:TIME_UNTIL_GAMEPLAY", null, null, timeToPlay);
                _analyticsProvider.SendEvent(designEvent);
            }

            // The timer subscription begins only here, so during the countdown the label keeps the
            // round duration set earlier.
            IDisposable timeLeftSubs = _goalSystem.timeLeft.Subscribe(x => SetTimeLeft(x));
            _subscriptions.Add(timeLeftSubs);
        }
        
        public void SetArsenalAsInteractable() {
            for (int i = 0; i < arsenalCardWidgets.Length; i++) {
                BattleSkillWidget battleSkillWidget = arsenalCardWidgets[i];
                battleSkillWidget.SetInteractable(true);
            }
        }

        public void SetSkillsAsInteractable() {
            BattleSkillWidget secondarySkillWidget = skillWidgets[0];

            secondarySkillWidget.SetInteractable(true);
            weaponSkillWidget.SetInteractable(true);
            ultimateSkillWidget.SetInteractable(true);
        }

        /// <summary>
        /// The label starts at scale 0 and alpha 0, so it is invisible until the sequence plays.
        /// </summary>
        private void InitTweenSequence() {
            Transform startCountdownLabelTransform = startCountdownLabel.transform;

            startCountdownLabelTransform.localScale = Vector3.zero;
            startCountdownLabel.alpha = 0;
            
            _startCountdownSequence = DOTween.Sequence();
            _startCountdownSequence.Append(startCountdownLabelTransform.DOScale(1, SCALE_TWEEN_DURATION).SetEase(Ease.OutQuad));
            _startCountdownSequence.Join(startCountdownLabel.DOFade(1, FADE_IN_TWEEN_DURATION));
            _startCountdownSequence.AppendInterval(TWEEN_DELAY);
            _startCountdownSequence.Append(startCountdownLabel.DOFade(0, OUT_TWEEN_DELAY));
            // Keeping the sequence paused and alive lets RefreshStartCountdown call Restart on it
            // once per second.
            _startCountdownSequence.Pause();
            _startCountdownSequence.SetAutoKill(false);
        }

        /// <summary>
        /// Kill(false) stops the tween without jumping it to its end state. The status widgets are
        /// hidden here, while the skill widgets wait for OnOutAnimationFinish.
        /// </summary>
        public void OnOutAnimationStart() {
            _moveController = null;
            _attackModel = null;

            _startCountdownSequence.Kill(false);
            _startCountdownSequence = null;

            _lobbySystem.startMatchCallback = null;
            StopRefreshStartCountdown();
            
            easyTouchCanvasObject.SetActive(false);

            StopUpdateLatency();
            for (int i = 0; i < characterStatusWidgets.Length; i++) {
                CharacterStatusWidget playerStatusWidget = characterStatusWidgets[i];
                playerStatusWidget.Hide();
            }
        }

        /// <summary>
        /// This runs from both the out animation and OnDestroy. A second call finds the list empty
        /// and only hides the widgets again.
        /// </summary>
        public void OnOutAnimationFinish() {
            for (int i = 0; i < arsenalCardWidgets.Length; i++) {
                BattleSkillWidget battleSkillWidget = arsenalCardWidgets[i];
                battleSkillWidget.Hide();
            }

            for (int i = 0; i < skillWidgets.Length; i++) {
                BattleSkillWidget battleSkillWidget = skillWidgets[i];
                battleSkillWidget.Hide();
            }

            weaponSkillWidget.Hide();
            ultimateSkillWidget.Hide();

            // Every subscription is disposed before the list is cleared, so the next in-animation
            // starts with none.
            int subscriptionCount = _subscriptions.Count;
            for (int i = 0; i < subscriptionCount; i++) {
                _subscriptions[i].Dispose();
            }
            _subscriptions.Clear();
        }

        /// <summary>
        /// Negative values are clamped to 0 and then formatted as minutes and seconds. For example,
        /// -0.3 is shown as zero time.
        /// </summary>
        private void SetTimeLeft(float timeLeft) {
            float timeLeftAdjusted = Mathf.Max(timeLeft, 0);

            timeLeftLabel.text = timeLeftAdjusted.ToCronometer(TIME_UNIT.MINUTE, TIME_UNIT.SECOND);
        }

        private void SetRemainingPlayers(int players) {
            remainingPlayersLabel.text = players.ToString();
        }

        /// <summary>
        /// Hides the placeholder joystick and passes the pointer to the real move joystick's swipe.
        /// The as cast yields null for event data that is not pointer data.
        /// </summary>
        public void OnMoveJoystickPointerDown(BaseEventData eventData) {
            fakeMoveJoystick.SetActive(false);
            PointerEventData pointerEventData = eventData as PointerEventData;
            ETCJoystickWithArea moveJoystick = _inputSystem.moveJoystick;
            moveJoystick.StartSwipe(pointerEventData);
        }

        /// <summary>
        /// Restores the placeholder joystick and ends the swipe.
        /// </summary>
        public void OnMoveJoystickPointerUp() {
            fakeMoveJoystick.SetActive(true);
            ETCJoystickWithArea moveJoystick = _inputSystem.moveJoystick;
            moveJoystick.StopSwipe();
        }

        /// <summary>
        /// Every 0.1 s, index counts the thresholds the ping exceeds, and that many icons from the
        /// end are tinted bad. For example, with ranges [100, 200, 300], 3 icons and a 150 ms ping,
        /// index is 1, giving 2 good icons and 1 bad. A 350 ms ping gives index 3 and all icons
        /// bad.
        /// </summary>
        private IEnumerator UpdateLatency() {
            while (true) {
                int roundTripTime = PhotonNetwork.GetPing();

                int index = 0;
                while (index < _latencyRanges.Length) {
                    int latencyRange = _latencyRanges[index];
                    if (roundTripTime <= latencyRange) {
                        break;
                    }

                    index++;
                }

                int goodIcons = latencyIcons.Length - index;

                for (int i = 0; i < goodIcons; i++) {
                    Image latencyIcon = latencyIcons[i];
                    latencyIcon.color = _goodLatencyColor;
                }

                for (int i = goodIcons; i < latencyIcons.Length; i++) {
                    Image latencyIcon = latencyIcons[i];
                    latencyIcon.color = _badLatencyColor;
                }

                latencyLabel.text = roundTripTime + "ms";

                yield return new WaitForSeconds(0.1f);
            }
        }

        private void StopUpdateLatency() {
            if (_updateLatencyCoroutine != null) {
                StopCoroutine(_updateLatencyCoroutine);
                _updateLatencyCoroutine = null;
            }
        }

        public void OnSettingsButtonClick() {
            Debug.LogError("OnSettingsButtonClick");
        }

        /// <summary>
        /// Entering the cancel zone cancels the held skill and tints the aim with the cancel
        /// colour. Leaving it resumes the skill and restores the default colour.
        /// </summary>
        private void OnCancelSkillWidgetPointerEnter() {
            if (_selectedBattleButtonWidget != null) {
                _selectedBattleButtonWidget.CancelSkill();
            }

            SetAimJoystickColor(_aimCancelColor);
        }

        private void OnCancelSkillWidgetPointerExit() {
            if (_selectedBattleButtonWidget != null) {
                _selectedBattleButtonWidget.ResumeSkill();
            }

            SetAimJoystickColor(_aimDefaultColor);
        }

        /// <summary>
        /// Keeps the aim frame's own alpha and replaces only its RGB. It also tints the direction
        /// mesh and the aim widget of the skill being aimed this frame, if there is one. It reads
        /// the models set in OnInAnimationStart.
        /// </summary>
        private void SetAimJoystickColor(Color color) {
            Image aimFrame = _inputSystem.aimJoystick.GetComponent<Image>();
            Color newFrameColor = color;
            newFrameColor.a = aimFrame.color.a;
            aimFrame.color = newFrameColor;

            _moveController.directionMesh.color = color;

            if (_attackModel.skillAimingThisFrame != null) {
                _attackModel.skillAimingThisFrame.aimWidget.SetColor(color);
            }
        }

        /// <summary>
        /// Skills that can be held do not show the cancel zone. Either way, the pressed widget
        /// becomes the target of cancel and resume.
        /// </summary>
        private void OnSkillWidgetPointerDown(BattleButtonWidget widget, bool canBeHeld) {
            _selectedBattleButtonWidget = widget;

            if (!canBeHeld) {
                cancelSkillWidget.Show();
            }

            SetAimJoystickColor(_aimDefaultColor);
        }

        /// <summary>
        /// Clears the selection, hides the cancel zone and resets the aim tint.
        /// </summary>
        private void OnSkillWidgetPointerUp(BattleButtonWidget widget) {
            _selectedBattleButtonWidget = null;
            cancelSkillWidget.Hide();

            SetAimJoystickColor(_aimDefaultColor);
        }

        /// <summary>
        /// Resumes the skill first, then runs the pointer-up cleanup so the selection and cancel
        /// zone are cleared.
        /// </summary>
        private void OnSkillWidgetCancel(BattleButtonWidget widget) {
            widget.ResumeSkill();
            OnSkillWidgetPointerUp(widget);
        }

        public List<JoystickGameObject> hiddenObjects;
        /// <summary>
        /// Read by InitArsenalCards and InitSkills at call time, so InitTutorial must run before
        /// them for the skill widgets to be deactivated.
        /// </summary>
        private bool tutoInitiated = false;
        
        public List<GameObject> otherGO;

        /// <summary>
        /// Deactivates every tutorial joystick entry and every object in otherGO.
        /// ActiveTutorialJoystick then re-enables them by type.
        /// </summary>
        public void InitTutorial() {
            tutoInitiated = true;
            
            foreach (var joysticks in hiddenObjects) {
                joysticks.go.SetActive(false);
            }

            for (int i = 0; i < otherGO.Count; i++) {
                otherGO[i].SetActive(false);
            }
        }

        /// <summary>
        /// Reactivates every entry in hiddenObjects and otherGO and clears the tutorial flag.
        /// </summary>
        public void EndTutorial() {
            tutoInitiated = false;
            foreach (var joysticks in hiddenObjects) {
                joysticks.go.SetActive(true);
            }
            
            for (int i = 0; i < otherGO.Count; i++) {
                otherGO[i].SetActive(true);
            }
        }

        /// <summary>
        /// Activates every entry whose type matches, and DeactiveTutorialJoystick below does the
        /// reverse.
        /// </summary>
        public void ActiveTutorialJoystick(TYPE_JOYSTICK_TUTORIAL _typeJoystick) {
            foreach (var joysticks in hiddenObjects) {
                if (_typeJoystick == joysticks.typeJoystick) {
                    joysticks.go.SetActive(true);
                }
            }
        }

        public void DeactiveTutorialJoystick(TYPE_JOYSTICK_TUTORIAL _typeJoystick) {
            foreach (var joysticks in hiddenObjects) {
                if (_typeJoystick == joysticks.typeJoystick) {
                    joysticks.go.SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// These inputs work in debug builds only. Shift+click raycasts into the Characters layer
        /// and opens the hit entity in the game editor, and Shift+G toggles the game controller's
        /// debug pause.
        /// </summary>
        private void Update() {
            if (Debug.isDebugBuild && Input.GetKey(KeyCode.LeftShift) && Input.GetMouseButtonDown(0)) {
                // NameToLayer gives a layer index, and shifting 1 by it builds a mask of that
                // single layer.
                LayerMask characterMask = (LayerMask) (1 << LayerMask.NameToLayer("Characters"));

                Ray ray = _gameController.gameCamera.ScreenPointToRay(Input.mousePosition);
                bool haveHit = Physics.Raycast(ray, out RaycastHit hit, float.PositiveInfinity, characterMask);
                if (haveHit) {
                    // The collider may belong to a child object, so if there is no
                    // EntityController on it, the EntityReferences component supplies the
                    // controller.
                    EntityController entityController = hit.collider.GetComponent<EntityController>();
                    if (entityController == null) {
                        EntityReferences entityReferences = hit.collider.GetComponent<EntityReferences>();
                        if (entityReferences != null) {
                            entityController = entityReferences.entityController;
                        }
                    }

                    if (entityController != null) {
                        GameEditor.instance.isShown = true;
                        // If another menu is showing, the editor stack is reset and the selection
                        // view is opened. Otherwise only the selected entity is replaced.
                        if (GameEditor.instance.GetCurrentMenu() != SelectionDisplay.instance) {
                            GameEditor.instance.ClearMenu();
                            GameEditor.instance.PushMenu(EntitiesDisplay.instance.name);
                            SelectionDisplay.instance.SelectAndShow(entityController);
                        } else {
                            SelectionDisplay.entityController = entityController;
                        }
                    }
                    else {
                        Debug.LogError("nothing found");
                    }
                }
            }
            
            if (Debug.isDebugBuild && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.G)) {
                _gameController.isDebugPaused = !_gameController.isDebugPaused;
                Debug.LogError("Debug pause: " + _gameController.isDebugPaused);
            }
        }
    }
}
