namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class QuestGroupDynamicModel
    {
        public string id;
    }
}
