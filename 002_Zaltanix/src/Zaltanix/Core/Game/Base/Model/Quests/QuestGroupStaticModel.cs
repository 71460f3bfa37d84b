namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A group of quests, open from start_date to end_date (Unix seconds, both included), of which
    /// a player has active_quests at a time.
    /// </summary>
    public class QuestGroupStaticModel
    {
        public string id;
        public int start_date;
        public int end_date;
        public bool active_on_register;
        public int active_quests;
        public string manager;
        public string manager_parameter;
        public string[] quests;
    }
}
