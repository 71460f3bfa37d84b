using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace zaltanix.coreserver.calls.inapp
{
    /// <summary>
    /// Buys an in-game offer with the resource it costs. The reply holds what it gave and the
    /// player's resources as the server counts them.
    /// </summary>
    public class CallInGame : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        public GachaPrizesModel[] prizes;

        public CallInGame()
        {
            command = "/InGame/Purchase";
        }

        [JsonIgnore]
        public string inGameId
        {
            set { AddParameter("inGameId", value); }
        }

        [JsonIgnore]
        public string context
        {
            set { AddParameter("context", value); }
        }

        public class Factory : CallCreator<CallInGame>
        {
        }
    }
}
