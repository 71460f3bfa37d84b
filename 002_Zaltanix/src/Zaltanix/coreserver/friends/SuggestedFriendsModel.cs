using System.Collections.Generic;
using Newtonsoft.Json;

namespace zaltanix.coreserver.friends
{
    /// <summary>
    /// The players the game suggests as friends, by nick.
    /// </summary>
    public class SuggestedFriendsModel
    {
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, Friend> players = new Dictionary<string, Friend>();
    }
}
