namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class QuestStaticModel
    {
        public string id;
    }
}
