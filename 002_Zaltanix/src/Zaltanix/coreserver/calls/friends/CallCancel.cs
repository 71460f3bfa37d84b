using Newtonsoft.Json;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
    /// <summary>
    /// Withdraws the friend request sent to the player of the nick. The reply's game_data holds
    /// the player's friends and requests.
    /// </summary>
    public class CallCancel : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        public CallCancel()
        {
            command = "/Friends/Cancel";
        }

        [JsonIgnore]
        public string nick
        {
            set { AddParameter("nick", value); }
        }

        public class Factory : CallCreator<CallCancel>
        {
        }
    }
}
