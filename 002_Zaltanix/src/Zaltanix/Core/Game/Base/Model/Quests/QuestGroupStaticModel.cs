namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class QuestGroupStaticModel
    {
        public string id;
    }
}
