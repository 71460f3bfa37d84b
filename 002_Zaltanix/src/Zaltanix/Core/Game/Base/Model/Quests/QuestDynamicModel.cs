namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class QuestDynamicModel
    {
        public string id;
    }
}
