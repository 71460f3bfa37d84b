namespace Zaltanix.Core.Game.Base.Model.Progress
{
    /// <summary>
    /// How far the player has got in one kind of progress.
    /// </summary>
    public class ProgressDynamicModel
    {
        public string id;
        public string templateId;
        public int currentLevel;
    }
}
