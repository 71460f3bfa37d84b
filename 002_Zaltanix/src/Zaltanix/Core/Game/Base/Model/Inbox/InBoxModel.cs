using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Model.Inbox
{
    /// <summary>
    /// The player's inbox: the messages not yet claimed, by id.
    /// </summary>
    public class InBoxModel
    {
        public Dictionary<string, Message> messages = new Dictionary<string, Message>();
    }
}
