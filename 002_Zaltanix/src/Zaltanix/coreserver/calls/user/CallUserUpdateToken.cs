using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Gives the server the device's push token and language, for the notifications it sends.
    /// </summary>
    public class CallUserUpdateToken : CallSessionBinded
    {
        public CallUserUpdateToken()
        {
            command = "/User/UpdateToken";
        }

        [JsonIgnore]
        public string token
        {
            set { AddParameter("token", value); }
        }

        [JsonIgnore]
        public string language
        {
            set { AddParameter("language", value); }
        }

        public class Factory : CallCreator<CallUserUpdateToken>
        {
        }
    }
}
