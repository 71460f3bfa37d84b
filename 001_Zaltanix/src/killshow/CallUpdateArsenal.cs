/*
 * Request to /CharacterService/UpdateArsenal that sends one character's arsenal card ids, under
 * the dynamicId and arsenal parameter names.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.json;
using Newtonsoft.Json;
using System.Collections.Generic;
using Zenject;

namespace zaltanix.killshow
{
    public class CallUpdateArsenal : CallBase
    {
        [Inject(Id = "localplayer")]
        public GameDynamicModel dynamicData;

        [Inject]
        public CoreServerSettings serverSettings;

        [Inject]
        protected IJsonSystem _jsonSystem;

        [Inject]
        public void OnInject()
        {
            AddParameter("session", serverSettings.session);
            command = "/CharacterService/UpdateArsenal";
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
        public string characterId
        {
            set
            {
                AddParameter("dynamicId", value);
            }
        }

        [JsonIgnore]
        public List<string> arsenalCardIds
        {
            // Null or empty ids are dropped before the list is sent as one JSON string; a, empty,
            // null, b is sent as a and b. A null list throws at value.Count.
            set
            {
                List<string> arsenal = new List<string>();
                for(int i = 0; i < value.Count; i ++)
                {
                    string id = value[i];
                    if(string.IsNullOrEmpty(id) == false)
                    {
                        arsenal.Add(id);
                    }
                }
                AddParameter("arsenal", _jsonSystem.SerializeObject(arsenal));
            }
        }
    }
}
