using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Asks whether a social network account is linked to a player: OK if it is, the call error
    /// SocialNetworkLinkDoesNotExist if not.
    /// </summary>
    public class CallCheckLink : CallSessionBinded
    {
        public CallCheckLink()
        {
            command = "/SocialNetwork/CheckLink";
        }

        [JsonIgnore]
        public string id
        {
            set { AddParameter("id", value); }
        }

        public class Factory : CallCreator<CallCheckLink>
        {
        }
    }
}
