using Newtonsoft.Json;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
    /// <summary>
    /// Asks the player of the nick to be a friend; when that player had asked first, the two
    /// become friends at once. The reply's game_data holds the player's friends and requests.
    /// </summary>
    public class CallInvite : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        public CallInvite()
        {
            command = "/Friends/Invite";
        }

        [JsonIgnore]
        public string nick
        {
            set { AddParameter("nick", value); }
        }

        public class Factory : CallCreator<CallInvite>
        {
        }
    }
}
