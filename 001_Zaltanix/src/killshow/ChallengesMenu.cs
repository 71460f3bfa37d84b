/*
 * Opens the challenges menu by setting the top bar's back button, looking up the daily quest and
 * daily reward groups by fixed ids, and initializing one widget with each.
 */
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Core.Game.Base.Model.Quests;
using DoozyUI;
using Zaltanix.Core.Game.Base.Systems;
using Zenject;

namespace zaltanix.killshow
{
    public class ChallengesMenu : KillShowBasicMenu
    {
        public DailyQuestCollectionWidget dailyQuests;
        public DailyRewardCollectionWidget dailyRewards;

        [Inject] private QuestsGroupsWarehouse _questsGroupsWarehouse;
        [Inject] private QuestsSystem _questsSystem;

        /// <summary>
        /// These ids serve both the warehouse lookup and the widgets' Initialize calls.
        /// </summary>
        public const string dailyQuestsID = "DAILY_QUESTS";
        public const string dailyRewardsID = "DAILY_REWARDS";

        public void OnInAnimationStart()
        {
            TopWidgetBar bar = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
            bar.SetBackButtonMode(this, Language.Get("BU_PLAY_MENU_TITLE", "BUILDER"));

            QuestGroup dailyQuestsGroup = _questsGroupsWarehouse.Find(dailyQuestsID);
            QuestGroup dailyRewardGroup = _questsGroupsWarehouse.Find(dailyRewardsID);

            // Both groups must exist. If either is missing, it logs an error and hides the menu
            // without initializing either widget.
            if (dailyQuestsGroup != null && dailyRewardGroup != null)
            {
                dailyQuests.Initialize(dailyQuestsGroup, dailyQuestsID);
                dailyRewards.Initialize(dailyRewardGroup, dailyRewardsID);
            } else
            {
                UnityEngine.Debug.LogError("QUEST NULL!");
                this.Hide();
            }
        }
    }
}
