/*
 * Runs the end-of-match results screen. On open it reads the battle-end data to decide victory or
 * defeat, fills the labels, statistics and experience state, then starts one coroutine chain. That
 * chain can fade the result word in letter by letter with particles. It then shows the result
 * panel, either animated or at once, animates experience per category, and reveals the chest, gold
 * and continue button. Animated and target level/experience live in fields; on each level-up they
 * are also written back into the shared FinishBattleMenuModel, and when prizes exist the menu
 * switches to LevelUpMenu. SetFinishBattleMenuModel must be called before every
 * OnInAnimationStart, because OnOutAnimationStart nulls the model.
 */
using System.Collections;
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.killshow.sound;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.ui;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class FinishBattleMenu : KillShowBasicMenu
    {
        /// <summary>
        /// Seconds between steps of the letter fade in AnimateEffect; each step adds one more
        /// letter to the fading window.
        /// </summary>
        private const float EFFECT_FADE_IN_DELAY = 0.05f;
        /// <summary>
        /// Divides 255 to get the alpha added per step: 255 / 10 = 25.5, which becomes 25 when cast
        /// to byte, so a letter reaches full alpha on its 11th step (250, then 275 clamped to 255).
        /// </summary>
        private const float EFFECT_FADE_IN_ROLLOVE_SPREAD = 10f;
        private const float MENU_FADE_IN_DURATION = 0.5f;
        private const float WIDGET_FADE_IN_DURATION = 0.2f;
        private const float WIDGET_FADE_IN_BETWEEN_DURATION = 0.1f;
        private const float CHARACTER_FRAME_TWEEN_DURATION = 0.2f;
        private const float CHARACTER_FRAME_BETWEEN_TWEEN_DURATION = 0.05f;
        /// <summary>
        /// Total seconds for the experience bar animation, shared by all four reward categories
        /// because the elapsed time is reset only in InitExperience.
        /// </summary>
        private const float EXPERIENCE_ANIMATION_DURATION = 5f;
        private const string QUALITY_LEVEL = "KillShow_Menu";
        /// <summary>
        /// Screen height the preview image layout is built for; taller screens shift the preview
        /// left once in OnInAnimationStart.
        /// </summary>
        private const float PREVIEW_HEIGHT = 1080f;
        #region INSPECTOR

        // RESULT STATUS
        public TextMeshProUGUI effectResultLabel;
        public ParticleSystem[] effectVictoryFx;
        public ParticleSystem[] effectDefeatFx;
        public GameObject effectContainer;
        public CanvasGroup resultContainer;
        public FinishBattleStatisticWidget[] statisticWidgets;

        // RESULT
        public TextMeshProUGUI resultTitle;
        public TextMeshProUGUI mapNameLabel;
        public TextMeshProUGUI matchDurationLabel;
        public TextMeshProUGUI characterBackgroundLabel;
        public ScrollingTextMgr characterBackgroundLabelScroll;
        public TextMeshProUGUI scoreLabel;

        // MASTERY
        public Image oldMasteryProgressBar;
        public Image newMasteryProgressBar;
        public TextMeshProUGUI currentLevelLabel;
        public TextMeshProUGUI nextLevelLabel;
        public Slider oldLevelProgressBar;
        public Slider newLevelProgressBar;
        public TextMeshProUGUI experienceEarnedLabel;
        public TextMeshProUGUI nextLevelExperienceLabel;

        // CHESTS
        public GameObject chestsWidget;
        public TextMeshProUGUI chestsTitle;

        // ANIMATION
        public RectTransform backgroundTransform;
        public CanvasGroup experienceContainerCanvasGroup;
        public RectTransform characterFrameTransform;
        public RectTransform characterFrameTransform2;
        public AnimationCurve experienceAnimationCurve;
        /// <summary>
        /// Fraction of curve time at each end treated as the rising and falling slope when
        /// InitExperience normalises the animation speed; the plateau is what lies between.
        /// </summary>
        public float experienceAnimationCurveSlopeWidth = 0.15f;
        public ParticleSystem levelFx;
        public FinishBattleRewardWidget goldRewardWidget;
        public FinishBattleRewardWidget levelUpRewardWidget;
        public FinishBattleRewardWidget victoryRewardWidget;
        public RectTransform rewardsLayoutTransform;
        public CanvasGroup continueButtonGroup;

        //PREVIEW
        public CharacterPreviewWidget characterPreviewWidget;
        public RectTransform characterPreviewImage;

        //FULL INVENTORY
        public GameObject fullInventoryWidget;

        [Inject]
        private GameController _gameController;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;
        [Inject]
        private GoalSystem _goalSystem;
        [Inject]
        private BattleController _battleController;
        [Inject]
        private BattleConfig _battleConfig;
        [Inject]
        private ColorLibrary _colorLibrary;
        [Inject]
        private FMODAudioSystem _fmodAudioSystem;
        [Inject]
        private IAnalyticsProvider _analyticsProvider;
        [Inject]
        private IAssetProvider _assetProvider;
        [Inject]
        private RealtimeNetworkController _realtimeNetworkController;
        [Inject]
        private MatchmakingController _matchmakingController;
        /// <summary>
        /// Static, so the colors are looked up from the color library once and shared by every
        /// instance of this menu.
        /// </summary>
        private static Color _finishBattleRewardDefaultColor;
        private static Color _finishBattleRewardLockedColor;
        private static Color _resultTitleVictoryColor;
        private static Color _resultTitleDefeatColor;
        private static bool _isStaticInitialized;
        #endregion

        private bool _isVictory;
        /// <summary>
        /// Float so that per-frame increments smaller than one point still add up; the displayed
        /// value is floored.
        /// </summary>
        private float _animatedExperience;
        private int _animatedLevel;
        /// <summary>
        /// Target experience and level grow category by category in AddExperienceToTarget, and the
        /// animation chases them in AnimateExperienceEarned.
        /// </summary>
        private int _targetExperience;
        private int _targetLevel;
        private CharacterStaticModel _accountStaticModel;
        private LevelingStaticModel _experienceLeveling;
        private float _animatedSpeed;
        private float _animatedTotalExperienceEarned;
        private string _experienceEarnedFormat;
        private float _experienceTimeLapsed;
        private bool _isPreviewInitialized;
        private Material _originalRewardIconMaterial;
        private FinishBattleMenuModel _finishBattleMenuModel;
        /// <summary>
        /// Last whole experience value that played the tick sound, so the sound fires only when the
        /// integer part changes.
        /// </summary>
        private int _previousExperienceSound;

        /// <summary>
        /// Must be called before OnInAnimationStart; every Init method and coroutine dereferences
        /// this model.
        /// </summary>
        public void SetFinishBattleMenuModel(FinishBattleMenuModel newFinishBattleMenuModel)
        {
            _finishBattleMenuModel = newFinishBattleMenuModel;
        }

        public void OnInAnimationStart()
        {
            // Done once for all instances, since the target fields are static.
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _finishBattleRewardDefaultColor = _colorLibrary.GetAssociatedColor("finishBattleRewardDefault");
                _finishBattleRewardLockedColor = _colorLibrary.GetAssociatedColor("finishBattleRewardLocked");
                _resultTitleVictoryColor = _colorLibrary.GetAssociatedColor("resultTitleVictory");
                _resultTitleDefeatColor = _colorLibrary.GetAssociatedColor("resultTitleDefeat");
            }

            // Captured before any gray material is applied, so victory and gold icons can be
            // restored to it on later openings.
            if (_originalRewardIconMaterial == null)
            {
                _originalRewardIconMaterial = victoryRewardWidget.icon.material;
            }

            effectResultLabel.GetComponent<Canvas>().enabled = true;
            resultContainer.GetComponent<Canvas>().enabled = true;

            CallBattleEnd callBattleEnd = _finishBattleMenuModel.callBattleEnd;
            // Finishing position 1 counts as victory; every other position, including ties at
            // other ranks, takes the defeat branch.
            if (callBattleEnd.position == 1)
            {
                _isVictory = true;
                string resultText = Language.Get("BU_VICTORY", "BUILDER");
                effectResultLabel.text = resultText;
                resultTitle.text = resultText;
                resultTitle.color = _resultTitleVictoryColor;
                _fmodAudioSystem.SetMusicMode(FMODAudioSystem.eMusicMode.VICTORY);
            }
            else
            {
                _isVictory = false;
                string resultText = Language.Get("BU_DEFEAT", "BUILDER");
                effectResultLabel.text = resultText;
                resultTitle.text = resultText;
                resultTitle.color = _resultTitleDefeatColor;
                _fmodAudioSystem.SetMusicMode(FMODAudioSystem.eMusicMode.DEFEAT);
            }
            
            // Must run after _isVictory is set above, because the win or loss event depends on it.
            SendAnalytics();
            
            // Sizes the local background to the UI background's rect so it covers the same area
            // while the game camera is still on.
            var size = _gameController.uiBackground.GetComponent<RectTransform>();
            backgroundTransform.gameObject.SetActive(true);
            backgroundTransform.sizeDelta = new Vector2(size.rect.width, size.rect.height);

            mapNameLabel.text = Language.Get("map_" + _battleConfig.gameModeId, "MAPS");

            // Elapsed time is the round length minus what the goal timer has left; for example 300
            // - 75 gives 225 seconds.
            float matchDuration = _battleController.roundDuration - _goalSystem.timeLeft.Value;
            matchDurationLabel.text = string.Format(Language.Get("BU_FINISH_BATTLE_MATCH_DURATION", "BUILDER"),
                matchDuration.ToCronometer());

            // InitExperience seeds the animation from the model's previous values, which
            // AnimateExperienceEarned may have advanced on an earlier opening.
            InitCharacter();
            InitExperience();
            InitStatistics();
            goldRewardWidget.Hide();
            levelUpRewardWidget.Hide();
            victoryRewardWidget.Hide();
            fullInventoryWidget.SetActive(false);
            continueButtonGroup.gameObject.SetActive(false);
            continueButtonGroup.alpha = 0f;

            // The shift is applied only once per instance because it moves anchoredPosition
            // relative to its current value. Example: height 1440 and a 600x800 image give ratio
            // 0.75, deltaY 360, and a move of 360 * 0.3 * 0.75 = 81 units left.
            if (!_isPreviewInitialized)
            {
                _isPreviewInitialized = true;
                if (Screen.height > PREVIEW_HEIGHT)
                {
                    Vector2 previewSize = characterPreviewImage.rect.size;
                    float previewAspectRatio = previewSize.x / previewSize.y;
                    float deltaY = Screen.height - PREVIEW_HEIGHT;
                    float horizontalMarginToMove = deltaY * 0.3f * previewAspectRatio;
                    Vector2 position = characterPreviewImage.anchoredPosition;
                    position.x -= horizontalMarginToMove;
                    characterPreviewImage.anchoredPosition = position;
                }
            }
            
            // The coroutine runs on this MonoBehaviour, so StopAllCoroutines in
            // AnimateExperienceEarned ends the whole chain.
            StartCoroutine(AnimateMenu());
        }

        private void SendAnalytics()
        {

            // Events are sent only for this game mode id; other modes send nothing from this menu.
            if (_battleConfig.gameModeId == "Team2v2v2")
            {
                DesignEvent designEvent = new DesignEvent("PLAYER:PLAYED");
                _analyticsProvider.SendEvent(designEvent);
                designEvent = new DesignEvent("PLAYER:KILLS_PER_GAME", null, null, _battleConfig.kills);
                _analyticsProvider.SendEvent(designEvent);
                designEvent = new DesignEvent("PLAYER:DAMAGE_PER_GAME", null, null, _battleConfig.damagePoints);
                _analyticsProvider.SendEvent(designEvent);
                designEvent = new DesignEvent("PLAYER:STUNS_PER_GAME", null, null, _battleConfig.stuns);
                _analyticsProvider.SendEvent(designEvent);

                if (_isVictory)
                {
                    designEvent = new DesignEvent("PLAYER:WIN");
                    _analyticsProvider.SendEvent(designEvent);
                }
                else
                {
                    designEvent = new DesignEvent("PLAYER:LOST");
                    _analyticsProvider.SendEvent(designEvent);
                }
            }
        }

        public void OnOutAnimationStart()
        {
            // Nulling the model here is why SetFinishBattleMenuModel has to run again before the
            // next opening.
            _accountStaticModel = null;
            _finishBattleMenuModel = null;
            _experienceLeveling = null;
            // Stop alone would leave live particles on screen; Clear removes them so a later
            // opening starts empty.
            for (int i = 0; i < effectVictoryFx.Length; i++)
            {
                ParticleSystem particleSystem = effectVictoryFx[i];
                particleSystem.Stop();
                particleSystem.Clear();
            }

            for (int i = 0; i < effectDefeatFx.Length; i++)
            {
                ParticleSystem particleSystem = effectDefeatFx[i];
                particleSystem.Stop();
                particleSystem.Clear();
            }
        }

        public void OnOutAnimationFinish()
        {
            characterPreviewWidget.Hide();
        }

        private void InitCharacter()
        {
            CharacterModel mainCharacter = _finishBattleMenuModel.localRoomPlayerModel.character;
            characterBackgroundLabel.text = Language.Get(mainCharacter.staticModel.backgroundText, "CHARACTERS");
        }

        private void InitExperience()
        {
            CallBattleEnd callBattleEnd = _finishBattleMenuModel.callBattleEnd;
            // Cast assumes the main character of the local player's dynamic model is a
            // CharacterDynamicModel; any other type throws here.
            CharacterDynamicModel accountDynamicModel = (CharacterDynamicModel)_gameDynamicModel.GetMainCharacter();

            // The animation starts from the model's previous values, while the target starts from
            // its original values and has each category's experience added later.
            _animatedExperience = _finishBattleMenuModel.previousExperience;
            _previousExperienceSound = _finishBattleMenuModel.previousExperience;
            _animatedLevel = _finishBattleMenuModel.previousLevel;
            _animatedTotalExperienceEarned = 0f;
            _targetExperience = _finishBattleMenuModel.originalExperience;
            _targetLevel = _finishBattleMenuModel.originalLevel;
            _experienceTimeLapsed = 0;
            _accountStaticModel = (CharacterStaticModel) _gameStaticModel.GetCharacter(accountDynamicModel.templateId);
            var leveling = _gameStaticModel.GetLeveling();
            _experienceLeveling = leveling[_accountStaticModel.exp_curve];
            _experienceEarnedFormat = Language.Get("BU_FINISH_BATTLE_EXPERIENCE", "BUILDER");
            // Base speed spreads the total experience delta over the animation duration; for
            // example 500 XP over 5 s gives 100 per second before curve normalisation.
            _animatedSpeed = callBattleEnd.xpDelta / EXPERIENCE_ANIMATION_DURATION;

            float slopeIntegral = MathUtil.IntegrateCurve(experienceAnimationCurve, 0f,
                experienceAnimationCurveSlopeWidth, 10);
            float plateauIntegral = MathUtil.IntegrateCurve(experienceAnimationCurve, experienceAnimationCurveSlopeWidth, 1f - experienceAnimationCurveSlopeWidth, 10);
            // The slope span is counted twice on the assumption that the curve's falling end
            // mirrors its rising end. Dividing by this total means speed times curve value, summed
            // over the duration, comes back to xpDelta; with integral 0.5 the 100 per second above
            // becomes 200.
            float integral = slopeIntegral * 2f + plateauIntegral;
            _animatedSpeed *= 1 / integral;

            RefreshLevel();
            RefreshExperience();

            // Both bars start at the same fill, so the new bar visibly grows past the old one as
            // experience is added.
            oldLevelProgressBar.value = newLevelProgressBar.value;
            chestsWidget.SetActive(false);
            experienceEarnedLabel.text = string.Empty;
        }

        private void RefreshLevel()
        {
            // Levels are stored zero-based; level 0 shows as "1" with "2" as the next level.
            currentLevelLabel.text = (_animatedLevel + 1).ToString();
            nextLevelLabel.text = (_animatedLevel + 2).ToString();
        }

        private void RefreshExperience()
        {
            // Levels past the end of the table reuse its last entry; with 10 entries, level 12
            // reads index 9.
            var requiredIndex = Mathf.Min(_animatedLevel, _accountStaticModel.ExperienceRequired.Length - 1);
            int maxExperience = Mathf.FloorToInt(_accountStaticModel.ExperienceRequired[requiredIndex]);
            RefreshExperience(maxExperience);
        }

        private void RefreshExperience(int maxExperience)
        {
            var animatedExperienceFloor = Mathf.FloorToInt(_animatedExperience);
            // Plays the tick at most once per call, however many whole points were crossed since
            // the last one.
            if (animatedExperienceFloor != _previousExperienceSound)
            {
                SoundData.UISound("event:/Sound/UI/ui_rewards_xp");
                _previousExperienceSound = animatedExperienceFloor;
            }

            // Fill is the fraction of the current level's requirement; 250 of 1000 gives 0.25.
            newLevelProgressBar.value = _animatedExperience / maxExperience;

            nextLevelExperienceLabel.text = Mathf.FloorToInt(_animatedExperience).ToDotSeparated("N0") + "/" + maxExperience.ToDotSeparated("N0");

            // The localized format receives the floored running total of experience earned in this
            // screen.
            experienceEarnedLabel.text = string.Format(_experienceEarnedFormat, Mathf.FloorToInt(_animatedTotalExperienceEarned).ToDotSeparated("N0"));
        }

        private void InitStatistics()
        {
            CallBattleEnd callBattleEnd = _finishBattleMenuModel.callBattleEnd;

            FinishBattleStatisticWidget statisticWidget;
            int experience;
            // Widget order 0 to 3 must match the widget indexes AnimateResult passes to
            // AnimateExperience, because each category's animation plays the widget at that index.
            statisticWidget = statisticWidgets[0];
            statisticWidget.valueLabel.text = "#" + _battleConfig.position;
            statisticWidget.unitsLabel.text = Language.Get("BU_POSITION_STATISTIC", "BUILDER");
            // Position experience combines finishing and win experience, the same sum
            // AnimateResult animates first.
            experience = callBattleEnd.finishXP + callBattleEnd.winXP;
            statisticWidget.SetExperience(experience);
            statisticWidget.Show();

            statisticWidget = statisticWidgets[1];
            statisticWidget.valueLabel.text = _battleConfig.kills.ToString();
            statisticWidget.unitsLabel.text = Language.Get("BU_KILLS_STATISTIC", "BUILDER");
            experience = callBattleEnd.killXP;
            statisticWidget.SetExperience(experience);
            statisticWidget.Show();

            statisticWidget = statisticWidgets[2];
            float aliveDuration = _battleController.roundDuration - _goalSystem.timeLeft.Value;
            statisticWidget.valueLabel.text = aliveDuration.ToCronometer();
            statisticWidget.unitsLabel.text = Language.Get("BU_ALIVE_DURATION_STATISTIC", "BUILDER");
            experience = callBattleEnd.timeXP;
            statisticWidget.SetExperience(experience);
            statisticWidget.Show();

            statisticWidget = statisticWidgets[3];
            statisticWidget.valueLabel.text = Mathf.FloorToInt(_battleConfig.damagePoints).ToDotSeparated("N0");
            statisticWidget.unitsLabel.text = Language.Get("BU_DAMAGE_STATISTIC", "BUILDER");
            experience = callBattleEnd.damageXP;
            statisticWidget.SetExperience(experience);
            statisticWidget.Show();

            // The array needs at least five widgets; the fifth is always hidden here.
            statisticWidget = statisticWidgets[4];
            statisticWidget.Hide();
        }

        private void InitEffectResultLabel()
        {
            TMP_TextInfo textInfo = effectResultLabel.textInfo;
            
            Color32[] colors;
            // Every character's quad has four vertices, so zeroing all four alphas makes the whole
            // letter invisible until the fade loop raises it.
            for (int i = 0; i < textInfo.characterCount; i++)
            {
                int materialIndex = textInfo.characterInfo[i].materialReferenceIndex;
                colors = textInfo.meshInfo[materialIndex].colors32;
				int vertexIndex = textInfo.characterInfo[i].vertexIndex;

				colors[vertexIndex + 0].a = 0;
				colors[vertexIndex + 1].a = 0;
				colors[vertexIndex + 2].a = 0;
				colors[vertexIndex + 3].a = 0;
            }
        }

        private IEnumerator AnimateMenu()
        {
            // The flag is cleared in AnimateEffect, so reopening after LevelUpMenu takes the fast
            // path.
            bool showResultAnimation = _finishBattleMenuModel.showResultAnimation;
            if (showResultAnimation)
            {
                yield return StartCoroutine(AnimateEffect());
                yield return StartCoroutine(AnimateShowResult());
            }
            else
            {
                yield return StartCoroutine(AnimateShowResultFast());
            }
            yield return StartCoroutine(AnimateResult());
        }

        private IEnumerator AnimateEffect()
        {
            // Statistic widgets and the experience block start transparent; AnimateShowResult
            // fades them in.
            foreach (FinishBattleStatisticWidget statisticWidget in statisticWidgets)
            {
                statisticWidget.canvasGroup.alpha = 0f;
            }
            experienceContainerCanvasGroup.alpha = 0f;
            
            effectContainer.SetActive(true);
            resultContainer.gameObject.SetActive(false);
            // Cleared before any yield, so a return to this menu skips the effect even if the
            // effect stops partway.
            _finishBattleMenuModel.showResultAnimation = false;
            
            // Rebuilds the mesh first so textInfo reflects the result text set in
            // OnInAnimationStart before alphas are zeroed.
            effectResultLabel.ForceMeshUpdate();
            TMP_TextInfo textInfo = effectResultLabel.textInfo;
            int currentCharacter = 0;
            int startingCharacterRange = currentCharacter;
            bool isRangeMax = false;
            InitEffectResultLabel();
            effectResultLabel.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
           
            // Each particle array needs at least three entries: two play now and the third plays
            // after the menu fade delay.
            if (_isVictory)
            {
				effectVictoryFx[0].Play();
				effectVictoryFx[1].Play();
                SoundData.UISound("event:/Sound/UI/ui_rewards_victory");
            }
            else
			{
				effectDefeatFx[0].Play();
				effectDefeatFx[1].Play();
                SoundData.UISound("event:/Sound/UI/ui_rewards_defeat");
            }		
		
            yield return new WaitForSeconds(MENU_FADE_IN_DURATION);

            if (_isVictory)
            {
                effectVictoryFx[2].Play();
            }
            else
            {
                effectDefeatFx[2].Play();
            }

	        // Each pass raises the alpha of every visible letter in a window that begins at
	        // startingCharacterRange and ends at currentCharacter. The end grows by one letter per
	        // step, and the start advances each time a processed letter is found at full alpha.
	        while (isRangeMax == false)
	        {
		        int characterCount = textInfo.characterCount;
		        byte fadeSteps = (byte)Mathf.Max(1, 255 / EFFECT_FADE_IN_ROLLOVE_SPREAD);

				for (int i = startingCharacterRange; i < currentCharacter + 1; i++)
				{

					// Invisible characters such as spaces have no quad to tint and are skipped.
					if (!textInfo.characterInfo[i].isVisible)
						continue;

					int materialIndex = textInfo.characterInfo[i].materialReferenceIndex;

					Color32[] newVertexColors = textInfo.meshInfo[materialIndex].colors32;

					int vertexIndex = textInfo.characterInfo[i].vertexIndex;

					// Reads only the first vertex, since all four of a letter always hold the same
					// alpha here.
					byte alpha = (byte)Mathf.Clamp(newVertexColors[vertexIndex + 0].a + fadeSteps, 0, 255);

					newVertexColors[vertexIndex + 0].a = alpha;
					newVertexColors[vertexIndex + 1].a = alpha;
					newVertexColors[vertexIndex + 2].a = alpha;
					newVertexColors[vertexIndex + 3].a = alpha;

					if (alpha == 255)
					{
                        startingCharacterRange += 1;
                        // Ends the fade when the start of the window reaches the character count.
                        // The word is then held for a second, rebuilt from the text by
                        // ForceMeshUpdate, and held one second more.
                        if (startingCharacterRange == characterCount)
                        {
							effectResultLabel.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
							yield return new WaitForSeconds(1f);
							effectResultLabel.ForceMeshUpdate();
							yield return new WaitForSeconds(1f);
							currentCharacter = 0;
							startingCharacterRange = 0;
                            isRangeMax = true;
                        }
					}

				}

				// Leaves the outer loop at once, so the final state is not pushed again or
				// followed by another delay.
				if (isRangeMax) break;

				effectResultLabel.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
				// The window's end stops at the last character, so later passes only finish fading
				// letters already inside it.
				if (currentCharacter + 1 < characterCount)
				{
					currentCharacter += 1;
				}

				yield return new WaitForSeconds(EFFECT_FADE_IN_DELAY);

			}
        }
        
        private void InitPreviewWidget()
        {
            // Ends the battle before the character preview is built and the menu quality level is
            // applied.
            _battleController.EndBattle();
            CharacterModel character = _finishBattleMenuModel.localRoomPlayerModel.character;
            characterPreviewWidget.Show();
            characterPreviewWidget.CreatePreviewCharacter(character);
            UIUtil.SetQualityLevel(QUALITY_LEVEL);
            characterBackgroundLabelScroll.StartAnimation();
        }

        private void DisableGameCamera()
        {
            backgroundTransform.gameObject.SetActive(false);
            _gameController.uiBackground.SetActive(true);
            _gameController.gameCamera.gameObject.SetActive(false);
        }

        private IEnumerator AnimateShowResultFast()
        {
            // Skips the letter effect and every fade: the result panel, background, statistics and
            // experience appear at full alpha.
            effectContainer.SetActive(false);
            _gameController.uiBackground.gameObject.SetActive(true);
            Image uiBackgroundImage = _gameController.uiBackground.GetComponent<Image>();
            Color uiBackgroundColor = uiBackgroundImage.color;
            resultContainer.gameObject.SetActive(true);
            resultContainer.alpha = 1f;
            uiBackgroundColor.a = 1f;
            uiBackgroundImage.color = uiBackgroundColor;
            foreach (FinishBattleStatisticWidget statisticWidget in statisticWidgets)
            {
                statisticWidget.canvasGroup.alpha = 1f;
            }
            experienceContainerCanvasGroup.alpha = 1f;
            InitPreviewWidget();
            yield return new WaitForSeconds(MENU_FADE_IN_DURATION);
            // Shows the menu only when another menu is current, so a menu already on screen is not
            // shown again.
            if (_menuController.currentMenu != this)
            {
                _menuController.ShowMainMenu(this, true);
            }
            
            // The game camera is turned off only after the opaque UI background has been up for
            // the fade duration.
            DisableGameCamera();
        }

        private IEnumerator AnimateShowResult()
        {
            _gameController.uiBackground.gameObject.SetActive(true);
            Image uiBackgroundImage = _gameController.uiBackground.GetComponent<Image>();
            Color uiBackgroundColor = uiBackgroundImage.color;
            resultContainer.gameObject.SetActive(true);
            resultContainer.alpha = 0f;
            uiBackgroundColor.a = 0;
            uiBackgroundImage.color = uiBackgroundColor;
            // Places both character frames off screen, one above and one to the left, so the
            // sequence below can slide them to 0.
            characterFrameTransform.localPosition = new Vector3(characterFrameTransform.localPosition.x, 1245f, 0);
            characterFrameTransform2.localPosition = new Vector3(-2086, characterFrameTransform2.localPosition.y, 0);
            // Waits one frame after activating the result panel before the preview is built.
            yield return null;
            InitPreviewWidget();
            uiBackgroundImage.DOFade(1, MENU_FADE_IN_DURATION);
            resultContainer.DOFade(1, MENU_FADE_IN_DURATION);
            SoundData.UISound("event:/Sound/UI/ui_rewards_slots");
            yield return new WaitForSeconds(MENU_FADE_IN_DURATION);
            effectContainer.SetActive(false);
            _menuController.ShowMainMenu(this, true);

            // The sequence slides the second frame in, pauses, then slides the first frame. The
            // first statistic fade joins the 0.2 s pause after the frames; each later widget joins
            // its own 0.1 s interval, so fades start 0.1 s apart, and the experience block fades
            // last.
            Sequence characterSequence = DOTween.Sequence();
            characterSequence.Append(characterFrameTransform2.DOLocalMoveX(0, CHARACTER_FRAME_TWEEN_DURATION));
            // Both character sounds play while the sequence is being built, not when their tweens
            // start.
            SoundData.UISound("event:/Sound/UI/ui_rewards_character");
            characterSequence.AppendInterval(CHARACTER_FRAME_BETWEEN_TWEEN_DURATION);
            characterSequence.Append(characterFrameTransform.DOLocalMoveY(0, CHARACTER_FRAME_TWEEN_DURATION));
            SoundData.UISound("event:/Sound/UI/ui_rewards_character");
            characterSequence.AppendInterval(CHARACTER_FRAME_TWEEN_DURATION);
            for (int i = 0; i < statisticWidgets.Length; i++)
            {
                FinishBattleStatisticWidget statisticWidget = statisticWidgets[i];
                if (i > 0) characterSequence.AppendInterval(WIDGET_FADE_IN_BETWEEN_DURATION);
                characterSequence.Join(statisticWidget.canvasGroup.DOFade(1, WIDGET_FADE_IN_DURATION));
            }
            characterSequence.AppendInterval(WIDGET_FADE_IN_DURATION);
            characterSequence.Append(experienceContainerCanvasGroup.DOFade(1, WIDGET_FADE_IN_DURATION));
            // The game camera is disabled 0.2 s into the sequence; the second wait covers the
            // rest, so the coroutine ends when the sequence does.
            float delay = CHARACTER_FRAME_TWEEN_DURATION;
            yield return new WaitForSeconds(delay);
            DisableGameCamera();
            yield return new WaitForSeconds(characterSequence.Duration() - delay);
        }

        private IEnumerator AnimateResult()
        {
            CallBattleEnd callBattleEnd = _finishBattleMenuModel.callBattleEnd;
            // Categories animate in the same order as the statistic widgets; each one waits for
            // the previous one's bar animation.
            yield return StartCoroutine(AnimateExperience(callBattleEnd.finishXP + callBattleEnd.winXP, 0));
            yield return StartCoroutine(AnimateExperience(callBattleEnd.killXP, 1));
            yield return StartCoroutine(AnimateExperience(callBattleEnd.timeXP, 2));
            yield return StartCoroutine(AnimateExperience(callBattleEnd.damageXP, 3));

            SoundData.UISound("event:/Sound/UI/ui_rewards_chest");
            if (_isVictory)
            {
                victoryRewardWidget.ShowAndPlay();
                LayoutRebuilder.MarkLayoutForRebuild(rewardsLayoutTransform);
                victoryRewardWidget.titleFrame.color = _finishBattleRewardDefaultColor;
                victoryRewardWidget.icon.material = _originalRewardIconMaterial;
                
                // The chest sprite is replaced only when the id is found in the warehouse;
                // otherwise the icon keeps its previous sprite.
                string id = _finishBattleMenuModel.callBattleEnd.victoryChest;
                
                ChestModel chestModel = null;
                chestModel = _gameDynamicModel.chestWarehouse.Find(id);
                if (chestModel != null)
                    victoryRewardWidget.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(chestModel.template.icon, false, CleanType.DONT_CLEAN); 
                
                // Flags that the victory chest may not fit when the model reports no free slots.
                if (!_finishBattleMenuModel.thereAreFreeSlots)
                {
                    fullInventoryWidget.SetActive(true);
                }
            }
            else
            {
                // On defeat the chest slot is shown without its play animation, tinted with the
                // locked color and the gray material.
                victoryRewardWidget.Show();
                LayoutRebuilder.MarkLayoutForRebuild(rewardsLayoutTransform);
                victoryRewardWidget.titleFrame.color = _finishBattleRewardLockedColor;
                victoryRewardWidget.icon.material = _gameController.grayUIMaterial;
            }

            yield return new WaitForSeconds(WIDGET_FADE_IN_BETWEEN_DURATION);

            // Zero or negative gold shows the locked style with a quantity of "0".
            if (_finishBattleMenuModel.callBattleEnd.goldEarned > 0)
            {
                goldRewardWidget.ShowAndPlay();
                goldRewardWidget.titleFrame.color = _finishBattleRewardDefaultColor;
                goldRewardWidget.icon.material = _originalRewardIconMaterial;
                goldRewardWidget.quantityLabel.text = "+" + _finishBattleMenuModel.callBattleEnd.goldEarned.ToDotSeparated("N0");
            }
            else
            {
                goldRewardWidget.Show();
                goldRewardWidget.titleFrame.color = _finishBattleRewardLockedColor;
                goldRewardWidget.icon.material = _gameController.grayUIMaterial;
                goldRewardWidget.quantityLabel.text = "0";
            }
            
            LayoutRebuilder.MarkLayoutForRebuild(rewardsLayoutTransform);

            yield return new WaitForSeconds(WIDGET_FADE_IN_BETWEEN_DURATION);

            // The continue button is revealed only at the end of the chain, so a level-up handoff
            // that stops the coroutines never shows it here.
            continueButtonGroup.gameObject.SetActive(true);
            continueButtonGroup.DOFade(1, WIDGET_FADE_IN_DURATION);
        }

        private IEnumerator AnimateExperience(int xpDelta, int widgetIndex)
        {
            // A category with no experience neither grows the target nor plays its widget.
            if (xpDelta == 0)
            {
                yield break;
            }

            // The target always grows, even when the animation is skipped, so later categories
            // still add on top of it.
            AddExperienceToTarget(xpDelta);
            if (ShouldResumeExperienceAnimation())
            {
                FinishBattleStatisticWidget statisticWidget =
                    statisticWidgets[widgetIndex];
                statisticWidget.Animate();
                yield return StartCoroutine(AnimateExperienceEarned());
            }
        }

        private bool ShouldResumeExperienceAnimation()
        {
            int previousExperience = _finishBattleMenuModel.previousExperience;
            int previousLevel = _finishBattleMenuModel.previousLevel;
            // Animates only if the target has reached the point already saved in the model.
            // Example: after a handoff at level 4 with 30 saved, a target of level 3 or of level 4
            // with 20 is skipped because that progress was already shown.
            return _targetLevel > previousLevel || _targetLevel == previousLevel && _targetExperience >= previousExperience;
        }

        private void AddExperienceToTarget(int experienceEarned)
        {
            // Overflow carries into later levels. Example: 80 of 100 plus 150 makes 230, then 130
            // at the next level; if that level needs 120, it ends at 10 one level higher.
            _targetExperience += experienceEarned;
            var requiredIndex = Mathf.Min(_targetLevel, _accountStaticModel.ExperienceRequired.Length - 1);
            var requiredExperience = Mathf.FloorToInt(_accountStaticModel.ExperienceRequired[requiredIndex]);
            while (_targetExperience >= requiredExperience)
            {
                _targetExperience -= requiredExperience;
                _targetLevel++;
                requiredIndex = Mathf.Min(_targetLevel, _accountStaticModel.ExperienceRequired.Length - 1);
                requiredExperience = Mathf.FloorToInt(_accountStaticModel.ExperienceRequired[requiredIndex]);
            }
        }

        private IEnumerator AnimateExperienceEarned()
        {
            CallBattleEnd callBattleEnd = _finishBattleMenuModel.callBattleEnd;
            // The level requirement is read once and reread only on level-up, so it stays fixed
            // between level-ups.
            var experienceRequiredIndex = Mathf.Min(_animatedLevel, _accountStaticModel.ExperienceRequired.Length - 1);
            int maxExperience = Mathf.FloorToInt(_accountStaticModel.ExperienceRequired[experienceRequiredIndex]);
            // Runs until both the animated level and the animated experience reach the target, one
            // frame per pass.
            while (_animatedExperience < _targetExperience || _animatedLevel < _targetLevel)
            {
                // Once the duration has passed, the bar jumps to the end of the level (if levels
                // remain) or to the target. Setting the running total to xpDelta makes every later
                // increment zero.
                if (_experienceTimeLapsed >= EXPERIENCE_ANIMATION_DURATION)
                {
                    if (_animatedLevel < _targetLevel)
                    {
                        _animatedExperience = maxExperience;
                    }
                    else
                    {
                        _animatedExperience = _targetExperience;
                    }
                    _animatedTotalExperienceEarned = callBattleEnd.xpDelta;
                }
                // On a level-up with prizes this menu hands off to LevelUpMenu and stops every
                // coroutine, so the rewards and continue button are never reached here. The progress reached so
                // far is written back into the shared model, so the next time this menu opens it
                // starts from the new level. The remaining categories then animate from that point
                // and showResultAnimation is already false.
                if (_animatedExperience >= maxExperience)
                {
                    // The excess carries into the new level; for example 1030 against 1000 becomes
                    // 30 at the next level.
                    _animatedExperience -= maxExperience;
                    _animatedLevel++;
                    experienceRequiredIndex = Mathf.Min(_animatedLevel, _accountStaticModel.ExperienceRequired.Length - 1);
                    maxExperience = Mathf.FloorToInt(_accountStaticModel.ExperienceRequired[experienceRequiredIndex]);
                    // The old bar is reset so it does not show the previous level's fill under the
                    // new level.
                    oldLevelProgressBar.value = 0;
                    RefreshLevel();
                    RefreshExperience();
                    levelFx.Play();
                    levelUpRewardWidget.ShowAndPlay();
                    LayoutRebuilder.MarkLayoutForRebuild(rewardsLayoutTransform);
                    // Ceiling so the saved experience is never below what was displayed, which
                    // keeps ShouldResumeExperienceAnimation from replaying it.
                    _finishBattleMenuModel.previousExperience = Mathf.CeilToInt(_animatedExperience);
                    _finishBattleMenuModel.previousLevel = _animatedLevel;
                    // Without prizes the menu does not navigate and animates on to its continue
                    // button.
                    if (_finishBattleMenuModel.callBattleEnd.prizes != null)
                    {
                        _menuProvider.GetMenu<LevelUpMenu>("LevelUpMenu", (menu) =>
                        {
                            TopWidgetBar topWidgetBar = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
                            topWidgetBar.Hide();
                            SideWidgetBar sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                            sideWidgetBar.Hide();
                            menu.SetPreviousMenu(OpenGachaMenu.ePreviousMenu.FINISH_BATTLE_MENU);
                            menu.SetFinishBattleMenuModel(_finishBattleMenuModel);
                            menu.SetPrizes(_finishBattleMenuModel.callBattleEnd.prizes);
                            _menuController.ShowMainMenu(menu);
                        });
                        StopAllCoroutines();
                        yield break;
                    }
                }
                // Elapsed time keeps growing across categories, so the curve and the duration
                // limit cover all four categories together.
                _experienceTimeLapsed += Time.deltaTime;
                float animationCurveTime = _experienceTimeLapsed / EXPERIENCE_ANIMATION_DURATION;
                float animationCurveValue = experienceAnimationCurve.Evaluate(animationCurveTime);
                // Each frame adds curve value times frame time times speed, capped at the
                // experience still unshown, so the running total never passes xpDelta.
                float experienceDelta = Mathf.Min(animationCurveValue * Time.deltaTime * _animatedSpeed, callBattleEnd.xpDelta - _animatedTotalExperienceEarned);
                _animatedTotalExperienceEarned += experienceDelta;
                _animatedExperience += experienceDelta;
                RefreshExperience(maxExperience);
                yield return null;
            }
        }

        public void OnContinueButtonClick()
        {
            // The matchmaking wait handler is disconnected before the EloChangeMenu, which
            // receives the same shared model, is requested.
            _matchmakingController.waitMatchamakingHandler.Disconnect();
            
            _menuProvider.GetMenu<EloChangeMenu>("EloChangeMenu", (menu) =>
            {
                menu.SetFinishBattleMenuModel(_finishBattleMenuModel);
                _menuController.ShowMainMenu(menu);
            });
        }
        
        private void NewGame()
        {
            // Disconnects the handler and then connects it again.
            _matchmakingController.waitMatchamakingHandler.Disconnect();
            _matchmakingController.waitMatchamakingHandler.Connect();
        }

    }
}
