using Newtonsoft.Json;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Logs a registered player in with the id and password that the register reply gave. A new
    /// session replaces the one the player had on any other device.
    /// </summary>
    public class CallUserLogin : CallBase
    {
        [Inject(Id = "localplayer")]
        public UserModel player;

        [Inject]
        private CoreServerSettings _serverSettings;

        public string session;
        public double serverTime;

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

        public class Factory : CallCreator<CallUserLogin>
        {
        }
    }
}
