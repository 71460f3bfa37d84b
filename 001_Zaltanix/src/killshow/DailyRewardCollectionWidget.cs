/*
 * Displays a group of daily login rewards, one DailyRewardWidget per quest in the group's static
 * definition, together with a day counter and a countdown. Initialize stores the group and its id
 * and calls Refresh. Refresh matches each static quest id to the player's quest instance,
 * initializes the widget at the same position, and uses the first unfinished quest to decide
 * whether the countdown shows. A widget click starts a claim through the quests system, and the
 * claiming flag blocks further clicks until the result arrives. A successful claim either flies
 * the reward icon from the clicked widget or opens the gacha menu, then refreshes every widget.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Game.Warehouses;
using Zaltanix.Kernel;
using TMPro;
using UnityEngine;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.calls.gachas;
using UnityEngine.Assertions;
using Zenject;
using zaltanix.ui;
using System;
using zaltanix.coreserver.calls.quests;
using Zaltanix.Core.Game.Base.Systems;

namespace zaltanix.killshow
{
    public class DailyRewardCollectionWidget : MonoBehaviour
    {
        public TextMeshProUGUI dayLabel;
        public List<DailyRewardWidget> widgets;
        public GameObject timeLeftWidget;
        public TextMeshProUGUI countDownLabel;

        /// <summary>
        /// Set by Refresh to the first matched quest that is not completed. Only whether it is null
        /// matters, because it turns the countdown widget on or off.
        /// </summary>
        private Quest countDownQuest;

        [Inject]
        private MenuProvider _menuProvider;

        [Inject]
        private MenuController _menuController;

        [Inject]
        FlyingResourcesController _flyingResources;

        [Inject]
        GameStaticModel _gameStaticModel;

        [Inject]
        QuestsSystem _questsSystem;

        [Inject]
        private IMessageBusGlobalSubscriber _messageBus;

        [Inject]
        ServerTimeController _serverTime;

        [Inject]
        StatisticsWarehouse _statisticsWarehouse;

        QuestGroup questGroup;
        string questGroupID;
        /// <summary>
        /// Recorded at click time because OnClaimedOk runs later and needs the source widget and
        /// the resource to animate.
        /// </summary>
        private int lastClaimedIndex;
        private string lastClaimedResource;

        /// <summary>
        /// Kept so that the menu callback in OpenGachaPopup, which runs after the claim handler
        /// returns, can read the prizes.
        /// </summary>
        CallQuestsClaim call;

        /// <summary>
        /// Stays true from a click until a failure, a success without gacha prizes, or the gacha
        /// menu callback.
        /// </summary>
        bool claiming;

        Coroutine _countDownCoroutine;

        public void Initialize(QuestGroup _questGroup, string _questGroupID)
        {
            // Resetting the flag means a newly supplied group can be claimed even if an earlier
            // claim never answered.
            claiming = false;
            questGroupID = _questGroupID;
            questGroup = _questGroup;
            Refresh();
        }

        private void OnClaimQuestClick(Quest _quest, int _index)
        {
            if (claiming)
            {
                return;
            }
            claiming = true;
            this.lastClaimedIndex = _index;
            // Only the first reward resource is remembered, and that is the icon that flies on
            // success.
            this.lastClaimedResource = _quest.Template.reward_resource[0];
            _questsSystem.Claim(questGroup, _quest, OnClaimedOk, OnClaimedFail);
        }

        private void OnClaimedOk(CallQuestsClaim _call)
        {
            call = _call;

            Transform fromPosition = null;
            // When the index has no widget, fromPosition stays null and is passed on as null.
            if (lastClaimedIndex < widgets.Count)
            {
                fromPosition = widgets[lastClaimedIndex].transform;
            }

            // The gacha branch needs at least one prize. It notifies the message bus, and claiming
            // stays true until the menu arrives. The other branch releases the flag immediately.
            if (_call.questGachaReward != null && _call.questGachaReward.gacha != null && _call.questGachaReward.gacha.Count > 0)
            {
                _messageBus.Notify(new EventGachaCallSuccessful(_call.questGachaReward.gacha.ToArray()));
                OpenGachaPopup();
            }
            else
            {
                _flyingResources.ActiveIcons(lastClaimedResource, fromPosition);
                claiming = false;
            }

            // Refresh runs after both branches so that the widgets show the newly claimed state.
            Refresh();
        }

        void OpenGachaPopup()
        {
            // The menu is delivered through a callback. Only then is the flag cleared, the top and
            // side bars hidden, and the menu configured with the saved prizes and shown as the
            // main menu.
            _menuProvider.GetMenu<OpenGachaMenu>("OpenGachaMenu", (OpenGachaMenu menu) =>
            {
                claiming = false;
                TopWidgetBar topWidget = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
                topWidget.Hide();
                SideWidgetBar sideWidget = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                sideWidget.Hide();
                menu.SetPreviousMenu(OpenGachaMenu.ePreviousMenu.MAIN_MENU);
                menu.SetChestViewName("Loot_Box");
                menu.SetPrizes(call.questGachaReward.gacha.ToArray());
                _menuController.ShowMainMenu(menu, true);
            });
        }

        private void OnClaimedFail(CallQuestsClaim _call)
        {
            claiming = false;
            Debug.LogError("CLAIMED FAIL!");
        }

        private void Refresh()
        {
            // dayParameter ends as the last static quest's first goal parameter. biggestGoalValue
            // becomes the largest first goal value across the group.
            int totalDays = 0;
            string dayParameter = "DAYS_LOGIN";
            int biggestGoalValue = 0;
            countDownQuest = null;


            QuestGroupStaticModel _questGroupStatic = _gameStaticModel.GetQuestGroup(questGroupID);
            for (int i = 0; i < _questGroupStatic.quests.Length; i++)
            {
                string questStaticId = _questGroupStatic.quests[i];
                QuestStaticModel _questStatic = _gameStaticModel.GetQuest(questStaticId);
                Quest _quest = null;

                dayParameter = _questStatic.goal_parameter[0];
                biggestGoalValue = Math.Max(_questStatic.goal_value[0], biggestGoalValue);

                // A linear search by template id. When nothing matches, _quest stays null and the
                // widget draws its empty state from the static model.
                for (int j = 0; j < questGroup.Data.quests.Length; j++)
                {
                    string questID = questGroup.Data.quests[j];
                    Quest __quest = questGroup.Quests[questID];

                    var staticModel = __quest.Template;

                    if (staticModel.id.Equals(questStaticId))
                    {
                        if (countDownQuest == null && !__quest.IsCompleted)
                        {
                            countDownQuest = __quest;
                        }

                        _quest = __quest;
                        break;
                    }
                }

                // Static quests beyond the number of widgets are not displayed.
                if (i < widgets.Count)
                {
                    widgets[i].Initialize(_quest, i, _questStatic, OnClaimQuestClick);
                }
            }

            // The day label is the player's statistic capped at the largest goal. With goals 1 to
            // 7, a statistic of 10 shows 7 and a statistic of 3 shows 3. A missing statistic shows
            // 0.
            Statistic _statistic = _statisticsWarehouse.Find(dayParameter);
            if (_statistic != null)
            {
                totalDays = Mathf.Min(_statistic.Data.int_value, biggestGoalValue);
            }

            dayLabel.text = totalDays.ToString();

            InitCountDown();
        }

        /// <summary>
        /// Any running countdown is stopped first, because Refresh runs on every Initialize and
        /// every claim. Otherwise several coroutines would write the same label.
        /// </summary>
        void InitCountDown()
        {
            if (_countDownCoroutine != null)
            {
                StopCoroutine(_countDownCoroutine);
                _countDownCoroutine = null;
            }

            if (countDownQuest != null)
            {
                timeLeftWidget.SetActive(true);
                _countDownCoroutine = StartCoroutine(CountDown());
            }
            else
            {
                timeLeftWidget.SetActive(false);
            }
        }

        /// <summary>
        /// Updates the label five times a second and exits once the object is inactive in the
        /// hierarchy.
        /// </summary>
        IEnumerator CountDown()
        {
            while (gameObject.activeInHierarchy)
            {
                TimeSpan timeleft = GetTimeLeft();

                countDownLabel.text = timeleft.ToCronometer(TIME_UNIT.H, TIME_UNIT.S);

                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Time until the next midnight of server time. At 22:30:15 the target is the following day
        /// at 00:00:00, so the result is 1:29:45.
        /// </summary>
        TimeSpan GetTimeLeft()
        {
            System.DateTime currentDate = _serverTime.GetServerTime();
            System.DateTime targetDate = currentDate.AddDays(1).Date;

            return targetDate - currentDate;
        }
    }
}
