/*
 * Side-bar widget that counts daily quests and daily rewards that are completed but unclaimed, and
 * opens the challenges menu when clicked. Show and OnClickWidget both wait for ChallengesMenu
 * through MenuProvider's callback. Show then refreshes the pending display, and OnClickWidget
 * hides the side bar and shows that menu as the main one.
 */
using UnityEngine;
using TMPro;
using Zenject;
using zaltanix.ui;
using zaltanix.killshow.sound;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Frameworks.Quests.Warehouses;

namespace zaltanix.killshow
{
    public class ChallengesWidget : MonoBehaviour
    {
        [Inject] MenuProvider _menuProvider;
        [Inject] MenuController _menuController;
        [Inject] QuestsGroupsWarehouse _questsGroupsWarehouse;

        public GameObject notificationGO;
        public TextMeshProUGUI notificationLabel;

        public GameObject pendingWidget;
        public GameObject noPendingWidget;

        public void Show()
        {
            // The widgets are updated inside the callback, so nothing changes until the menu has
            // been provided.
            _menuProvider.GetMenu<ChallengesMenu>("ChallengesMenu", delegate (ChallengesMenu menu)
            {
                int pendingQuests = GetPendingQuests();
                // A count of zero shows the no-pending widget and hides the badge. A count of 3
                // shows the pending widget and the badge, and the label reads 3.
                bool isActive = pendingQuests > 0;

                pendingWidget.gameObject.SetActive(isActive);
                noPendingWidget.gameObject.SetActive(!isActive);
                notificationGO.SetActive(isActive);
                notificationLabel.text = pendingQuests.ToString();

            });
        }

        public void Hide()
        {

        }

        public void OnClickWidget()
        {
            _menuProvider.GetMenu<ChallengesMenu>("ChallengesMenu", delegate (ChallengesMenu menu)
            {
                SideWidgetBar sidewidget = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                sidewidget.Hide();
                _menuController.ShowMainMenu(menu,true);

            });
        }
        
        /// <summary>
        /// Walks each group's list of quest ids, looks each id up in the group's Quests collection
        /// and counts those that are completed but not claimed. An id listed twice in a group is
        /// counted twice.
        /// </summary>
        int GetPendingQuests()
        {
            int pendingQuests = 0;

            QuestGroup group1 = _questsGroupsWarehouse.Find("DAILY_QUESTS");
            for (int i = 0; i < group1.Data.quests.Length; i++)
            {
                string questId = group1.Data.quests[i];
                Quest quest = group1.Quests[questId];

                if (quest.Data.is_completed && !quest.Data.is_claimed)
                {
                    pendingQuests++;
                }
            }

            QuestGroup group2 = _questsGroupsWarehouse.Find("DAILY_REWARDS");
            for (int i = 0; i < group2.Data.quests.Length; i++)
            {
                string questId = group2.Data.quests[i];
                Quest quest =group2.Quests[questId];

                if (quest.Data.is_completed && !quest.Data.is_claimed)
                {
                    pendingQuests++;
                }
            }


            return pendingQuests;
        }
    }
}
