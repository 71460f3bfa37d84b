namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A quest's template. The goal arrays run in step: goal i checks goal_check[i] on
    /// goal_parameter[i] in goal_context[i] ("GLOBAL" or "LOCAL") against goal_value[i]; the reward
    /// arrays likewise.
    /// </summary>
    public class QuestStaticModel
    {
        public string id;
        public string description;
        public string[] reward_resource;
        public int[] reward_amount;
        public string[] token_reward;
        public int[] token_amount;
        public string reward_chest;
        public string[] goal_check;
        public string[] goal_context;
        public string[] goal_parameter;
        public int[] goal_value;
        /// <summary>
        /// The server decides when the quest is completed; its goals are not checked here.
        /// </summary>
        public bool resolved_at_server;
    }
}
