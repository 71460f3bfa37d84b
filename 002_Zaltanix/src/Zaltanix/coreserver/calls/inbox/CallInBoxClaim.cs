using Newtonsoft.Json;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.coreserver.calls.inbox
{
    /// <summary>
    /// Claims a message of the inbox; the server gives its loot, so the reply's game_data holds
    /// the player's resources as the server counts them.
    /// </summary>
    public class CallInBoxClaim : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        public CallInBoxClaim()
        {
            command = "/InBox/Claim";
        }

        [JsonIgnore]
        public string messageId
        {
            set { AddParameter("messageId", value); }
        }

        public class Factory : CallCreator<CallInBoxClaim>
        {
        }
    }
}
