using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace zaltanix.coreserver.calls.chests
{
    /// <summary>
    /// One of the chest commands (/ChestService/&lt;action&gt;) on one chest of the player. The
    /// reply holds the prizes of an opened chest, the chest's state as the server keeps it, and
    /// the player's data that changed.
    /// </summary>
    public class CallChest : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        public GachaPrizesModel[] prizes;
        public ChestDynamicModel chest;

        [JsonIgnore]
        public string action
        {
            set { command = "/ChestService/" + value; }
        }

        [JsonIgnore]
        public string chestId
        {
            set { AddParameter("dynamicId", value); }
        }

        [JsonIgnore]
        public string inventoryIndex
        {
            set { AddParameter("inventoryIndex", value); }
        }
    }
}
