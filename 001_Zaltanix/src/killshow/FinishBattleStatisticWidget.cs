/*
 * Shows one end-of-battle statistic and its experience gain, colored either as a new best or as
 * locked. Show must run before Animate, because Show caches the RectTransform that Animate scales.
 * On its first call, SetExperience loads eight colors from the ColorLibrary into static fields
 * shared by every instance. It then picks the default or the locked color set according to the
 * experience value. Animate plays a short scale pulse together with a UI sound and a particle
 * burst.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using DG.Tweening;
using zaltanix.killshow.sound;

namespace zaltanix.killshow
{
    public class FinishBattleStatisticWidget : MonoBehaviour
    {
        public Image achievementFrame;
        public TextMeshProUGUI achievementLabel;
        public ParticleSystem achievementFx;
        public Image icon;
        public TextMeshProUGUI valueLabel;
        public TextMeshProUGUI unitsLabel;
        public CanvasGroup canvasGroup;
        public ParticleSystem fx;
        public TextMeshProUGUI experienceLabel;
        public Image statisticFrame;
        public Image experienceFrame;

        /// <summary>
        /// Peak scale of the pulse; each half of the pulse lasts STATISTIC_WIDGET_TWEEN_DURATION
        /// seconds.
        /// </summary>
        private const float STATISTIC_WIDGET_TWEEN_SCALE = 1.25f;
        private const float STATISTIC_WIDGET_TWEEN_DURATION = 0.2f;

        /// <summary>
        /// Static cache filled on the first SetExperience call by whichever instance gets there
        /// first; later instances reuse it without querying their own ColorLibrary.
        /// </summary>
        private static UnityEngine.Color _finishBattleStatAchievementFrameDefaultColor;
        private static UnityEngine.Color _finishBattleStatAchievementFrameLockedColor;
        private static UnityEngine.Color _finishBattleStatAchievementLabelDefaultColor;
        private static UnityEngine.Color _finishBattleStatAchievementLabelLockedColor;
        private static UnityEngine.Color _finishBattleStatFrameDefaultColor;
        private static UnityEngine.Color _finishBattleStatFrameLockedColor;
        private static UnityEngine.Color _finishBattleStatValueDefaultColor;
        private static UnityEngine.Color _finishBattleStatValueLockedColor;
        private static bool _isStaticInitialized;

        private RectTransform _rectTransform;

        [Inject] private ColorLibrary _colorLibrary;

        public void Show()
        {
            // Looked up once and kept, so repeated Show calls skip the component lookup and
            // Animate has a target.
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Scales up to 1.25 over 0.2 s and then back to 1 over another 0.2 s, 0.4 s in total. The
        /// sound and particles start at once rather than after the tween. Needs Show to have run
        /// first, or _rectTransform is still null.
        /// </summary>
        public void Animate()
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(_rectTransform.DOScale(STATISTIC_WIDGET_TWEEN_SCALE, STATISTIC_WIDGET_TWEEN_DURATION)
                .SetEase(Ease.InOutSine));
            sequence.Append(_rectTransform.DOScale(1.0f, STATISTIC_WIDGET_TWEEN_DURATION).SetEase(Ease.InOutSine));
            SoundData.UISound("event:/Sound/UI/ui_rewards_unlock", string.Empty);
            fx.Play();
        }

        public void SetExperience(int experience)
        {
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _finishBattleStatAchievementFrameDefaultColor =
                    _colorLibrary.GetAssociatedColor("finishBattleStatAchievementFrameDefault");
                _finishBattleStatAchievementFrameLockedColor =
                    _colorLibrary.GetAssociatedColor("finishBattleStatAchievementFrameLocked");
                _finishBattleStatAchievementLabelDefaultColor =
                    _colorLibrary.GetAssociatedColor("finishBattleStatAchievementLabelDefault");
                _finishBattleStatAchievementLabelLockedColor =
                    _colorLibrary.GetAssociatedColor("finishBattleStatAchievementLabelLocked");
                _finishBattleStatFrameDefaultColor = _colorLibrary.GetAssociatedColor("finishBattleStatFrameDefault");
                _finishBattleStatFrameLockedColor = _colorLibrary.GetAssociatedColor("finishBattleStatFrameLocked");
                _finishBattleStatValueDefaultColor = _colorLibrary.GetAssociatedColor("finishBattleStatValueDefault");
                _finishBattleStatValueLockedColor = _colorLibrary.GetAssociatedColor("finishBattleStatValueLocked");
            }

            // Any positive experience counts as a new best; zero or a negative value takes the
            // locked branch. The achievement frame is activated in both branches, and only its
            // text and colors differ.
            if (experience > 0)
            {
                achievementFrame.gameObject.SetActive(true);
                achievementLabel.text = Language.Get("BU_NEW_BEST", "BUILDER");
                achievementLabel.color = _finishBattleStatAchievementLabelDefaultColor;
                achievementFrame.color = _finishBattleStatAchievementFrameDefaultColor;
                statisticFrame.color = _finishBattleStatFrameDefaultColor;
                experienceFrame.color = _finishBattleStatFrameDefaultColor;
                valueLabel.color = _finishBattleStatValueDefaultColor;
            }
            else
            {
                achievementFrame.gameObject.SetActive(true);
                achievementLabel.text = Language.Get("BU_FINISH_BATTLE_STAT_LOCKED", "BUILDER");
                achievementLabel.color = _finishBattleStatAchievementLabelLockedColor;
                achievementFrame.color = _finishBattleStatAchievementFrameLockedColor;
                statisticFrame.color = _finishBattleStatFrameLockedColor;
                experienceFrame.color = _finishBattleStatFrameLockedColor;
                valueLabel.color = _finishBattleStatValueLockedColor;
            }

            string experienceText = Language.Get("BU_FINISH_BATTLE_EXPERIENCE", "BUILDER");
            experienceLabel.text = string.Format(experienceText, experience.ToDotSeparated());
        }
    }
}
