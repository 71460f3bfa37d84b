using System.Runtime.Serialization;
using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// A call that opens a session for the player (register or login). The reply holds the
    /// player, the session and the server's time, which are kept at once, and the player's game
    /// data with the game's static data.
    /// </summary>
    public abstract class CallUserSession : CallBase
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
    }
}
