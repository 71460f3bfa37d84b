using Newtonsoft.Json;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
    /// <summary>
    /// Ends the friendship with each player of the nicks. The reply's game_data holds the
    /// player's friends and requests.
    /// </summary>
    public class CallRemove : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        public CallRemove()
        {
            command = "/Friends/Remove";
        }

        /// <summary>
        /// Sent as a JSON array.
        /// </summary>
        [JsonIgnore]
        public string[] nicks
        {
            set { AddParameter("nicks", JsonConvert.SerializeObject(value)); }
        }

        public class Factory : CallCreator<CallRemove>
        {
        }
    }
}
