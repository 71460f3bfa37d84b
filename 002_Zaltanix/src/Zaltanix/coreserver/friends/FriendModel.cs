using System.Collections.Generic;

namespace zaltanix.coreserver.friends
{
    /// <summary>
    /// The player's friends, by nick.
    /// </summary>
    public class FriendModel
    {
        public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();
    }
}
