using System;
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A quest of the player: its template with its dynamic data.
    /// </summary>
    public class Quest
    {
        /// <summary>
        /// A GLOBAL goal counts the whole value; a LOCAL goal counts what was gained since the
        /// quest started.
        /// </summary>
        public enum EContext
        {
            GLOBAL,
            LOCAL
        }

        public Quest(QuestStaticModel template, QuestDynamicModel data)
        {
            Template = template;
            Data = data;
        }

        public QuestStaticModel Template { get; private set; }
        public QuestDynamicModel Data { get; private set; }

        public string Id => Data.id;
        public string DefinitionKey => Template.description;
        public int StartTime => Data.start_time;
        public bool IsCompleted => Data.is_completed;

        public bool IsClaimed
        {
            get { return Data.is_claimed; }
            set { Data.is_claimed = value; }
        }

        public string[] GoalCheck => Template.goal_check ?? new string[0];
        public int ChecksCount => GoalCheck.Length;
        public int RewardsCount => Template.reward_resource == null ? 0 : Template.reward_resource.Length;

        public bool GetIsServerQuest() => Template.resolved_at_server;
        public string GetCheckType(int index) => GoalCheck[index];
        public EContext GetContext(int index) => (EContext)Enum.Parse(typeof(EContext), Template.goal_context[index]);
        public string GetParameter(int index) => Template.goal_parameter[index];
        public int GetTargetValue(int index) => Template.goal_value[index];
        public string GetResourceRewardId(int index) => Template.reward_resource[index];
        public int GetResourceRewardAmount(int index) => Template.reward_amount[index];

        /// <summary>
        /// The goal's value when the quest started; 0 when none was kept.
        /// </summary>
        public int GetInitialValue(int index)
        {
            int[] start = Data.goal_start_amount;
            return start != null && index < start.Length ? start[index] : 0;
        }

        public class Factory : Factory<QuestStaticModel, QuestDynamicModel, Quest>
        {
        }
    }
}
