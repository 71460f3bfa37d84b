using Newtonsoft.Json;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.coreserver.calls.gachas
{
    /// <summary>
    /// Spins a prize wheel; the server picks the prizes and gives them, so the reply's game_data
    /// holds the player's resources as the server counts them.
    /// </summary>
    public class CallGachaSpin : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        public GachaPrizesModel[] prizes;

        public CallGachaSpin()
        {
            command = "/Gacha/Spin";
        }

        [JsonIgnore]
        public string spinId
        {
            set { AddParameter("spinId", value); }
        }

        public class Factory : CallCreator<CallGachaSpin>
        {
        }
    }
}
