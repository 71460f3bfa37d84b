/*
 * Builds one hard-coded quest group with a single kill-five-zombies quest from static and dynamic
 * models, registers both in their warehouses, and opens the quests menu. The order matters: the
 * group and its quests are registered before the group warehouse resolves references, and the
 * controllers are initialized and the menu is shown only after that.
 */
using zaltanix.taskmanager;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.MVC;
using Zenject;

namespace Zaltanix.Tests.Quests
{
	public class TaskLoadQuestsExample : Task {

        [Inject] private QuestController _questController;
        [Inject] private QuestsGroupController _questsGroupController;

        [Inject] protected QuestsSystem questsSystem;
        [Inject] protected QuestsMenu questsMenu;
        [Inject] protected IWarehouse<Quest> questsWarehouse;
        [Inject] protected IWarehouse<QuestGroup> questsGroupWarehouse;

        protected override void DoStart()
        {
            // Create the Static Quest
            var questStaticModel = new QuestStaticModel
            {
                id = "KILL_ZOMBIES_5",
                reward_resource = new[] { "gold" },
                reward_amount = new[] { 100 },
                goal_check = new[] { "CHECK_STAT" },
                goal_context = new[] { "GLOBAL" },
                goal_parameter = new[] { "KILLED_ZOMBIES" },
                goal_value = new[] { 5 },
                resolved_at_server = false
            };

            // Create the Quest Group Static
            var questsGroupStaticModel = new QuestGroupStaticModel
            {
                id = "TEST_GROUP_01",
                start_date = 0,
                end_date = int.MaxValue,
                active_on_register = true,
                active_quests = 1,
                manager = "unknown",
                quests = new[] {"KILL_ZOMBIES_5"}
            };

            // Create the Quest Group Dynamic
            var questGroupDynamicModel = new QuestGroupDynamicModel
            {
                id = "TEST_GROUP_01-001",
                template_id = "TEST_GROUP",
                start_date = 0,
                quests = new[] { "KILL_ZOMBIES_5-001"}
            };

            var questsGroup = new QuestGroup(questsGroupStaticModel, questGroupDynamicModel);
            questsGroupWarehouse.Register(questsGroup.Id, questsGroup);
            
            // Dynamic quest ids and static template ids are read by the same index, so the static
            // group must list at least as many quests as the dynamic one.
            for (int i = 0; i < questGroupDynamicModel.quests.Length; ++i)
            {
                // goal_start_amount holds one zero for the single goal check, so progress counts
                // from 0; each quest is built on the same questStaticModel, whatever its template
                // id.
                var questDynamicModel = new QuestDynamicModel()
                {
                    id = questGroupDynamicModel.quests[i],
                    template_id = questsGroupStaticModel.quests[i],
                    start_time = 0,
                    goal_start_amount = new int[1]
                };

                var quest = new Quest(questStaticModel, questDynamicModel);
                questsWarehouse.Register(quest.Id, quest);
            }
            

            // Runs only after every group and quest is registered; the controllers then initialize
            // against the filled warehouses.
            questsGroupWarehouse.ResolveAllReferences();
            _questController.Initialize();
            _questsGroupController.Initialize();

            questsMenu.Show();
        }
	}
}
