using Newtonsoft.Json;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Creates a new player on the server. The reply holds the player, the password that later
    /// logins send, the session and the server's time; the session and time are kept at once.
    /// </summary>
    public class CallUserRegister : CallBase
    {
        [Inject(Id = "localplayer")]
        public UserModel player;

        [Inject]
        private CoreServerSettings _serverSettings;

        public string session;
        public string password;
        public double serverTime;

        public CallUserRegister()
        {
            command = "/User/Register";
        }

        [JsonIgnore]
        public string device
        {
            set { AddParameter("device", value); }
        }

        [JsonIgnore]
        public string country
        {
            set { AddParameter("country", value); }
        }

        protected override void OnTerminatedOk()
        {
            _serverSettings.session = session;
            _serverTimeController.ServerReferenceTime = serverTime;
            base.OnTerminatedOk();
        }

        public class Factory : CallCreator<CallUserRegister>
        {
        }
    }
}
