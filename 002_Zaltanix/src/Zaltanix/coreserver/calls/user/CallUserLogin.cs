using System.Runtime.Serialization;
using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Logs a registered player in with the id and password that the register reply gave. A new
    /// session replaces the one the player had on any other device. The reply brings the player's
    /// game data and the game's static data.
    /// </summary>
    public class CallUserLogin : CallBase
    {
        [Inject(Id = "localplayer")]
        public UserModel player;

        [Inject]
        private CoreServerSettings _serverSettings;

        /// <summary>
        /// The player's game data, which the reply's game_data replaces.
        /// </summary>
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        /// <summary>
        /// The game's static data, which the reply's static_data fills.
        /// </summary>
        [Inject]
        [JsonProperty("static_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameStaticModel staticData;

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

        [OnDeserializing]
        private void OnReply(StreamingContext context)
        {
            gameData.Clear();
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
