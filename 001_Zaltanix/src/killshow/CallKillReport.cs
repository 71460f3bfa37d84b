/*
 * Request to /Matchmaking/KillReport that sends the session plus time, battle id, killer id and
 * dead id as string parameters. It adds no response fields or success handling of its own.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Newtonsoft.Json;
using Zenject;

namespace zaltanix.killshow
{
    public class CallKillReport : CallBase
    {
        [Inject]
        public CoreServerSettings serverSettings;

        [Inject]
        public void OnInject()
        {
            // Zenject calls this after serverSettings is injected.
            AddParameter("session", serverSettings.session);
            command = "/Matchmaking/KillReport";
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
        public string killerId
        {
            set
            {
                AddParameter("killerId", value);
            }
        }

        [JsonIgnore]
        public string deadId
        {
            set
            {
                AddParameter("deadId", value);
            }
        }
    }
}
