/*
 * Integration test checking that quest progress follows a player statistic: the quest needs five
 * KILLED_ZOMBIES and completes when the count reaches five. SetupData writes the static templates
 * into the game static model and the per-player group, quest and statistic records into the local
 * player's dynamic model. It then builds the warehouse objects by pairing each dynamic record with
 * its static template through template_id. DoTest adds to the statistic through the statistics
 * provider and reads the progress back through QuestsSystem.
 */
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Frameworks.Statistics;
using static IntegrationTest;
using Zenject;


namespace Zaltanix.Tests.Quests {
	[DynamicTest("TestQuests")]
	public class TestLoadQuests : Test
    {
	    [Inject] private QuestsSystem _questsSystem;
	    [Inject] private QuestsMenu _questsMenu;
        [Inject] private IWarehouse<Quest> _questsWarehouse;
        [Inject] private IWarehouse<QuestGroup> _questsGroupWarehouse;
        [Inject] private QuestController _questController;
        [Inject] private QuestsGroupController _questsGroupController;
        [Inject] private IStatisticsProvider _statisticsSystem;
        [Inject] private IGameStaticModel _gameStaticModel;
        /// <summary>
        /// Named binding: only the dynamic model bound under the id localplayer satisfies it.
        /// </summary>
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;

        /// <summary>
        /// Order matters: the warehouses are built from what the statics and dynamics steps stored,
        /// and the controllers initialize only once the warehouses are filled.
        /// </summary>
        protected override void SetupData()
        {
            InitializeStatics();
            InitializeDynamics();
            InitializeWarehouses();
            _questController.Initialize();
            _questsGroupController.Initialize();
        }

        private void InitializeStatics()
        {
            var staticKillZombies = new QuestStaticModel
            {
                id = "KILL_ZOMBIES_5",
                reward_resource = new[] {"gold"},
                reward_amount = new[] {100},
                goal_check = new[] {"CHECK_STATISTIC"},
                goal_context = new[] {"GLOBAL"},
                goal_parameter = new[] {"KILLED_ZOMBIES"},
                goal_value = new[] {5},
                resolved_at_server = false
            };

            // Stored by id so the dynamic quest can find it later through its template_id.
            _gameStaticModel.SetQuest(staticKillZombies.id, staticKillZombies);

            // Create the Quest Group Static
            var questsGroupStaticModel = new QuestGroupStaticModel
            {
                id = "TEST_GROUP_01",
                start_date = 0,
                end_date = int.MaxValue,
                active_on_register = true,
                active_quests = 1,
                manager = "unknown",
                quests = new[] {staticKillZombies.id}
            };

            _gameStaticModel.SetQuestGroup(questsGroupStaticModel.id, questsGroupStaticModel);
        }

        private void InitializeDynamics()
        {
            // Create the Quest Group Dynamic
            var questGroupDynamicModel = new QuestGroupDynamicModel
            {
                id = "TEST_GROUP_01-001",
                template_id = "TEST_GROUP_01",
                start_date = 0,
                quests = new[] { "KILL_ZOMBIES_5-001" }
            };

            _gameDynamicModel.SetQuestsGroup(questGroupDynamicModel.id, questGroupDynamicModel);

            // Configure Quest Group Dynamic
            var questsGroupStaticModel = _gameStaticModel.GetQuestGroup(questGroupDynamicModel.template_id);
            // Each dynamic quest takes its template from the static group at the same index, e.g.
            // KILL_ZOMBIES_5-001 gets KILL_ZOMBIES_5; goal_start_amount holds one zero, the
            // baseline its single goal is measured from.
            for (int i = 0; i < questGroupDynamicModel.quests.Length; i++)
            {
                var questDynamicModel = new QuestDynamicModel
                {
                    id = questGroupDynamicModel.quests[i],
                    template_id = questsGroupStaticModel.quests[i],
                    start_time = 0,
                    goal_start_amount = new int[1]
                };

                _gameDynamicModel.SetQuest(questDynamicModel.id, questDynamicModel);
            }


            // Starts the counter at 0, which DoTest asserts before any kill.
            var statisticsDynamicKillZombies = new StatisticsDynamicModel()
            {
                id = "KILLED_ZOMBIES",
                int_value = 0,
                string_value = string.Empty
            };

            _gameDynamicModel.SetStatistic(statisticsDynamicKillZombies.id, statisticsDynamicKillZombies);
        }

        /// <summary>
        /// Each quest and group in the dynamic model is paired with the static template named by
        /// its template_id and registered under the dynamic id.
        /// </summary>
        private void InitializeWarehouses()
        {
            foreach (var questId in _gameDynamicModel.Quests)
            {
                var questDynamicModel = _gameDynamicModel.GetQuest(questId);
                var questStaticModel = _gameStaticModel.GetQuest(questDynamicModel.template_id);

                var quest = new Quest(questStaticModel, questDynamicModel);
                _questsWarehouse.Register(questId, quest);
            }

            foreach (var questsGroupId in _gameDynamicModel.QuestsGroups)
            {
                var questsGroupDynamicModel = _gameDynamicModel.GetQuestGroup(questsGroupId);
                var questsGroupStaticModel = _gameStaticModel.GetQuestGroup(questsGroupDynamicModel.template_id);

                var questGroup = new QuestGroup(questsGroupStaticModel, questsGroupDynamicModel);
                _questsGroupWarehouse.Register(questsGroupId, questGroup);
            }

            // Runs after both loops, so every quest and group is already registered when
            // references are resolved.
            _questsGroupWarehouse.ResolveAllReferences();
        }

        private void KillZombie()
        {
            _statisticsSystem.AddProgress("KILLED_ZOMBIES", 1);
        }

        /// <summary>
        /// Trace: the statistic starts at 0, so progress is 0; one kill gives 1, still short of the
        /// goal value 5, so the quest is incomplete; four more kills give 5, which meets the goal
        /// and completes it.
        /// </summary>
        protected override void DoTest()
        {
            Assert(_statisticsSystem.GetProgressValue("KILLED_ZOMBIES") == 0);

            var quest = _questsWarehouse.Find("KILL_ZOMBIES_5-001");

            var progress = 0;
            Assert(quest != null);

            // Progress for check 0, the quest's only goal, measured against its initial value of
            // 0.
            progress = _questsSystem.GetCurrentProgress(quest.GetCheckType(0), quest.GetContext(0), quest.GetParameter(0), quest.GetInitialValue(0));
            Assert(progress == 0);

            KillZombie();

            progress = _questsSystem.GetCurrentProgress(quest.GetCheckType(0), quest.GetContext(0), quest.GetParameter(0), quest.GetInitialValue(0));
            Assert(progress == 1);

            Assert(!_questsSystem.CheckQuestCompletion(quest));

            KillZombie();
            KillZombie();
            KillZombie();
            KillZombie();
            progress = _questsSystem.GetCurrentProgress(quest.GetCheckType(0), quest.GetContext(0), quest.GetParameter(0), quest.GetInitialValue(0));
            Assert(progress == 5);

            Assert(_questsSystem.CheckQuestCompletion(quest));

            Pass();
        }

        protected override void CleanData()
        {
            
        }
    }
}
