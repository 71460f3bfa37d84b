namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A group of the player's quests: the ids of its quests and when the player started it.
    /// </summary>
    public class QuestGroupDynamicModel
    {
        public string id;
        public string template_id;
        public int start_date;
        public string[] quests;
    }
}
