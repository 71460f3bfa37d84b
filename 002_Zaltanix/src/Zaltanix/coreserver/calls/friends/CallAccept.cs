using Newtonsoft.Json;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
    /// <summary>
    /// Accepts the friend request of the player of the nick. The reply's game_data holds the
    /// player's friends and requests.
    /// </summary>
    public class CallAccept : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        public CallAccept()
        {
            command = "/Friends/Accept";
        }

        [JsonIgnore]
        public string nick
        {
            set { AddParameter("nick", value); }
        }

        public class Factory : CallCreator<CallAccept>
        {
        }
    }
}
