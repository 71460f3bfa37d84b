namespace Zaltanix.Core.Game.Base.Model.Inbox
{
    /// <summary>
    /// The player's inbox.
    /// </summary>
    public class InBoxModel
    {
    }
}
