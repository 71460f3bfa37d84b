using Newtonsoft.Json;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.inbox
{
    /// <summary>
    /// Claims a message of the inbox; the server gives its loot, so the reply's player holds the
    /// resources as the server counts them.
    /// </summary>
    public class CallInBoxClaim : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        public UserModel player;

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
