using System.Linq;
using UnityEngine;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Game.Warehouses;
using zaltanix.ui;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// The lobby's victory box slot: its steps show the day's wins toward the DAILY_VICTORY quest's
    /// goal, one step a win. Pressed, it claims the quest once completed, as a daily quest is
    /// claimed; otherwise it opens VictoryBoxPopup, which shows the box's progress.
    /// </summary>
    public class VictoryBoxWidget : MonoBehaviour
    {
        [Inject] MenuProvider _menuProvider;
        [Inject] QuestsGroupsWarehouse _questsGroupsWarehouse;
        [Inject] StatisticsWarehouse _statisticsWarehouse;
        [Inject] QuestsSystem _questsSystem;

        public VictoryBoxProgressStep[] steps;

        private bool _claiming;

        void OnEnable()
        {
            Refresh();
        }

        public void OnClickWidget()
        {
            var group = _questsGroupsWarehouse.Find("DAILY_VICTORY");
            var quest = Quest(group);
            if (quest != null && quest.IsCompleted)
            {
                // Only one claim can be in flight.
                if (!_claiming)
                {
                    _claiming = true;
                    _questsSystem.Claim(group, quest, call => { _claiming = false; Refresh(); }, call => _claiming = false);
                }
                return;
            }
            _menuProvider.GetMenu<VictoryBoxPopup>("VictoryBoxPopup", popup => popup.Show());
        }

        /// <summary>
        /// With the day's quest claimed, every step shows reached.
        /// </summary>
        void Refresh()
        {
            var quest = Quest(_questsGroupsWarehouse.Find("DAILY_VICTORY"));
            var goal = quest != null ? quest.GetTargetValue(0) : steps.Length;
            var wins = goal;
            if (quest != null)
            {
                var statistic = _statisticsWarehouse.Find(quest.GetParameter(0));
                wins = Mathf.Clamp((statistic != null ? statistic.Data.int_value : 0) - quest.GetInitialValue(0), 0, goal);
            }

            for (var i = 0; i < steps.Length; i++)
            {
                var step = steps[i];
                if (i >= goal)
                {
                    step.Hide();
                    continue;
                }
                step.bar.fillAmount = i < wins ? 1f : 0f;
                step.stepLabel.text = (i + 1).ToString();
                step.Show();
            }
        }

        static Quest Quest(QuestGroup group)
        {
            return group == null ? null : group.Quests.Values.FirstOrDefault();
        }
    }
}
