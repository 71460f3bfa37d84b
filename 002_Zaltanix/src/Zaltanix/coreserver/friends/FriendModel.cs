using System.Collections.Generic;
using Newtonsoft.Json;

namespace zaltanix.coreserver.friends
{
    /// <summary>
    /// The player's friends, by nick, and the friend requests received (invitations) and sent
    /// (invited). Each reply replaces the lists, so a friend the server no longer has goes.
    /// </summary>
    public class FriendModel
    {
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, Friend> invitations = new Dictionary<string, Friend>();

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, Friend> invited = new Dictionary<string, Friend>();

        /// <summary>
        /// The friend of that nick; null when it is none of the player's friends.
        /// </summary>
        public Friend GetFriendByNick(string nick)
        {
            Friend friend;
            friends.TryGetValue(nick, out friend);
            return friend;
        }
    }
}
