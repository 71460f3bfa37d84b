/*
 * Server request for /Matchmaking/BattleStart. It sends the session, time, battle id, wait time
 * and team layout, and exposes the per-player data read back as JSON in players.
 */
using Zaltanix.Messaging;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.json;
using Newtonsoft.Json;
using System.Collections.Generic;
using Zenject;

namespace zaltanix.killshow
{
    public class CallBattleStart : CallBase
    {
        [Inject]
        public CoreServerSettings serverSettings;

        [Inject]
        protected IJsonSystem _jsonSystem;

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/Matchmaking/BattleStart";
        }

        [JsonIgnore]
        public int time
        {
            set
            {
                AddParameter("time", value.ToString());
            }
        }

        [JsonIgnore]
        public string battleId
        {
            set
            {
                AddParameter("battleId", value);
            }
        }

        [JsonIgnore]
        public int waitTime
        {
            set
            {
                AddParameter("waitTime", value.ToString());
            }
        }

        [JsonIgnore]
        public Dictionary<string, Dictionary<string, string>> teams
        {
            set
            {
                // The whole nested team map is sent as one JSON string parameter.
                AddParameter("teams", _jsonSystem.SerializeObject(value));
            }
        }

        /// <summary>
        /// The same dictionary instance is kept for the life of the call.
        /// </summary>
        protected Dictionary<string, BattlePlayerModel> _players = new Dictionary<string, BattlePlayerModel>();
        /// <summary>
        /// Replace makes Json.NET build a new dictionary and pass it to the setter, which copies
        /// its entries into _players instead of swapping the instance.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, BattlePlayerModel> players
        {
            get { return _players; }
            set
            {
                _jsonSystem.PopulateDictionary(_players, value);
            }
        }
    }
}
