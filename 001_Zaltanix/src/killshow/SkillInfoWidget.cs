/*
 * A skill detail panel. Show fills the name and description, then the skill's reference use model
 * calls back through this widget's interface to fill stat rows. It does this with the SetStatValue
 * overloads and HideStatValues. Each row is a StatValueWidget chosen by index. A row shows an icon
 * and a localized line joining the stat name with its current value, plus an optional signed delta
 * to a next value. The linked SkillInfoButton must be set before Show, which selects it; Hide
 * deselects it and clears the model.
 */
using Zaltanix.Core.Game.AssetsProviders;
using DG.Tweening;
using System.Globalization;
using UnityEngine;
using TMPro;
using Zenject;

namespace zaltanix.killshow
{
    public class SkillInfoWidget : MonoBehaviour, ISkillInfoWidget
    {
        public enum eStatCategory
        {
            SKILL,
            MINION
        }

        public enum eStatType
        {
            DAMAGE,
            MOVE_SPEED,
            DIFFICULTY,
            EFFECT_DURATION,
            COOLDOWN,
            CLIP_SIZE,
            RELOAD_DURATION,
            WEAPON_RANGE,
            ATTACK_SPEED,
            CLIP_TIME_DURATION,
            EFFECT_RADIUS,
            HEAL,
            DAMAGE_BOOST,
            MOVE_SPEED_BOOST,
            BUFF_DURATION,
            HP,
            STUNNED,
            SHOCKED,
            ROOTED,
            BURNED,
            FROZEN,
            POISONED,
            CHARGES,
            FIRE_DAMAGE,
        }

        [Inject]
        private IAssetProvider _assetProvider;

        [Inject]
        private SkillSystem _skillSystem;

        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI descriptionLabel;

        public StatValueWidget[] statValueWidgets;

        /// <summary>
        /// Grouped thousands with up to two decimals; 1234.5 formats as "1,234.5" with comma
        /// grouping. Separators come from numberFormatInfo.
        /// </summary>
        public const string STAT_FORMAT = "#,##0.##";
        /// <summary>
        /// The three sections give an explicit sign: 2.5 becomes "+2.5", -3 becomes "-3" and zero
        /// becomes "0".
        /// </summary>
        public const string DELTA_STAT_FORMAT = "+#,##0.##;-#,##0.##;0";

        /// <summary>
        /// Captured once, at class initialization, from the current UI culture.
        /// </summary>
        public static NumberFormatInfo numberFormatInfo = CultureInfo.CurrentUICulture.NumberFormat;

        /// <summary>
        /// The localized line template is read on the first Show and then shared. It takes the stat
        /// name as {0} and the value text as {1}.
        /// </summary>
        private static string _statFormat;

        public SkillInfoButton skillInfoButton { get; private set; }

        public SkillModel model { get; private set; }

        /// <summary>
        /// Switching to another button deselects the previous one first.
        /// </summary>
        public void SetSkillInfoButton(SkillInfoButton newSkillInfoButton)
        {
            if (skillInfoButton != null)
            {
                skillInfoButton.Deselect();
            }

            skillInfoButton = newSkillInfoButton;
        }

        public void SetSkillModel(SkillModel newModel)
        {
            model = newModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            if (_statFormat == null)
            {
                _statFormat = Language.Get("ST_STAT_FORMAT", "STATS");
            }

            SkillStaticModel staticModel = model.staticModel;
            nameLabel.text = Language.Get(staticModel.name, "SKILLS");
            descriptionLabel.text = Language.Get(staticModel.description, "SKILLS");

            // The reference use model gets the skill system, then fills this widget's stat rows.
            SkillUseModel skillUseModel = model.GetReferenceSkillUseModel();
            skillUseModel.system = _skillSystem;
            skillUseModel.RefreshSkillInfo(this);

            skillInfoButton.Select();
        }

        public void Hide()
        {
            if (skillInfoButton != null)
            {
                skillInfoButton.Deselect();
                skillInfoButton = null;
            }

            model = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The delta is next minus current; current 10 and next 12.5 give "+2.5", and equal values
        /// leave the delta empty. The current value goes into the "&lt;TYPE&gt;_FORMAT" template,
        /// for example "DAMAGE_FORMAT".
        /// </summary>
        public void SetStatValue(eStatCategory category, int index, eStatType type, float currentValue, float nextValue, bool percentage = false)
        {
            StatValueWidget statWidget = statValueWidgets[index];

            float statDifference = nextValue - currentValue;

            if (statDifference != 0)
            {
                string difference = statDifference.ToString(DELTA_STAT_FORMAT, numberFormatInfo);
                statWidget.SetNextValue(difference);
            }
            else
            {
                statWidget.SetNextValue(string.Empty);
            }

            string currentValueText = string.Format(Language.Get(type.ToString() + "_FORMAT", "STATS"), currentValue.ToString(STAT_FORMAT, numberFormatInfo));

            CommonSetStatValue(statWidget, type, currentValueText);
        }

        /// <summary>
        /// Same row without a next value, so the delta text is cleared.
        /// </summary>
        public void SetStatValue(eStatCategory category, int index, eStatType type, float currentValue)
        {
            StatValueWidget statWidget = statValueWidgets[index];
            statWidget.SetNextValue(string.Empty);

            string currentValueText = string.Format(Language.Get(type.ToString() + "_FORMAT", "STATS"), currentValue.ToString(STAT_FORMAT, numberFormatInfo));

            CommonSetStatValue(statWidget, type, currentValueText);
        }

        /// <summary>
        /// Shows only the icon and stat name; the value text is empty.
        /// </summary>
        public void SetStatValue(eStatCategory category, int index, eStatType type)
        {
            StatValueWidget statWidget = statValueWidgets[index];
            statWidget.SetNextValue(string.Empty);
            CommonSetStatValue(statWidget, type, string.Empty);
        }

        /// <summary>
        /// Shows the row after setting its icon from GetStatIcon and its line from the shared
        /// template.
        /// </summary>
        private void CommonSetStatValue(StatValueWidget statWidget, eStatType type, string currentValueText)
        {
            Sprite icon = _assetProvider.ProvideResourceByName<Sprite>(GetStatIcon(type));
            statWidget.SetIcon(icon);

            string statText = string.Format(_statFormat, Language.Get(type.ToString(), "STATS"), currentValueText);
            statWidget.SetCurrentValue(statText);

            statWidget.Show();
        }

        /// <summary>
        /// Hides every row from index to the end of the array, for example rows left over from a
        /// skill with more stats.
        /// </summary>
        public void HideStatValues(eStatCategory category, int index)
        {
            for (int i = index; i < statValueWidgets.Length; i++)
            {
                StatValueWidget statWidget = statValueWidgets[i];
                statWidget.Hide();
            }
        }

        /// <summary>
        /// CHARGES uses the same ammo icon as CLIP_SIZE. CLIP_TIME_DURATION and any unlisted type
        /// return an empty name.
        /// </summary>
        public static string GetStatIcon(eStatType type)
        {
            switch (type)
            {
                case eStatType.DAMAGE: return "icon_stat_damage";
                case eStatType.MOVE_SPEED: return "icon_stat_speed";
                case eStatType.DIFFICULTY: return "icon_stat_difficulty";
                case eStatType.EFFECT_DURATION: return "icon_stat_duration";
                case eStatType.COOLDOWN: return "icon_stat_cooldown";
                case eStatType.CLIP_SIZE: return "icon_stat_ammo";
                case eStatType.RELOAD_DURATION: return "icon_stat_reload";
                case eStatType.WEAPON_RANGE: return "icon_stat_range";
                case eStatType.ATTACK_SPEED: return "icon_stat_speed_attack";
                case eStatType.CLIP_TIME_DURATION: return string.Empty;
                case eStatType.EFFECT_RADIUS: return "icon_stat_radius";
                case eStatType.HEAL: return "icon_stat_heal";
                case eStatType.DAMAGE_BOOST: return "icon_stat_damage_buff";
                case eStatType.MOVE_SPEED_BOOST: return "icon_stat_speed_buff";
                case eStatType.BUFF_DURATION: return "icon_stat_time_effect";
                case eStatType.HP: return "icon_stat_health";
                case eStatType.STUNNED: return "icon_stat_stunt";
                case eStatType.SHOCKED: return "icon_stat_shocked";
                case eStatType.ROOTED: return "icon_stat_rooted";
                case eStatType.BURNED: return "icon_stat_burned";
                case eStatType.FROZEN: return "icon_stat_freeze";
                case eStatType.POISONED: return "icon_stat_poisoned";
                case eStatType.CHARGES: return "icon_stat_ammo";
                case eStatType.FIRE_DAMAGE: return "icon_stat_fire_damage";
                default: return string.Empty;
            }
        }

        public void EnableMinionStats()
        {
            
        }

        public void DisableMinionStats()
        {
            
        }
    }
}
