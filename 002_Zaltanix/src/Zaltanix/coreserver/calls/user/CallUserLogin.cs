using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Logs a registered player in with the id and password that the register reply gave. A new
    /// session replaces the one the player had on any other device.
    /// </summary>
    public class CallUserLogin : CallUserSession
    {
        public CallUserLogin()
        {
            command = "/User/Login";
        }

        [JsonIgnore]
        public string idUser
        {
            set { AddParameter("id_user", value); }
        }

        [JsonIgnore]
        public string password
        {
            set { AddParameter("password", value); }
        }

        public class Factory : CallCreator<CallUserLogin>
        {
        }
    }
}
