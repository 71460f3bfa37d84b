/*
 * Server request reporting a finished battle to /Matchmaking/BattleEnd. The session is added once
 * injection completes, and each write-only property adds one request parameter. The read-only JSON
 * properties hold results such as position, rating and XP deltas, chest and gold. On success, the
 * prizes array is published on the message bus before the base completion runs.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.Messaging;
using zaltanix.ranking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zenject;

namespace zaltanix.killshow
{
    public class CallBattleEnd : CallBase
    {
        [Inject(Id = "localplayer")]
        public zaltanix.corebase.user.UserModel player;

        [Inject(Id = "localplayer")]
        public GameDynamicModel dynamicData;

        [Inject]
        public CoreServerSettings serverSettings;
        
        [Inject]
        public IRankingController rankingData;

        public GachaPrizesModel[] prizes;

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/Matchmaking/BattleEnd";
        }

        /// <summary>
        /// JsonIgnore keeps these setter-only inputs out of JSON handling; each value is sent as a
        /// string parameter.
        /// </summary>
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
        public int positionToSend
        {
            set
            {
                AddParameter("position", value.ToString());
            }
        }

        [JsonIgnore]
        public int kills
        {
            set
            {
                AddParameter("kills", value.ToString());
            }
        }

        [JsonIgnore]
        public int damagePoints
        {
            set
            {
                AddParameter("damagePoints", value.ToString());
            }
        }

        [JsonProperty]
        public int position { get; private set; }

        [JsonProperty]
        public int eloDelta { get; private set; }

        [JsonProperty]
        public int xpDelta { get; private set; }

        [JsonProperty]
        public int timeXP { get; private set; }

        [JsonProperty]
        public int finishXP { get; private set; }

        [JsonProperty]
        public int winXP { get; private set; }

        [JsonProperty]
        public int killXP { get; private set; }

        [JsonProperty]
        public int damageXP { get; private set; }

        [JsonProperty]
        public string victoryChest { get; private set; }

        [JsonProperty]
        public int goldEarned { get; private set; }

        protected override void OnTerminatedOk()
        {
            // Sends the battle's prizes, or null when it gave none.
            _messageBus.Notify(new EventGachaCallSuccessful(prizes));
            base.OnTerminatedOk();
        }
    }
}
