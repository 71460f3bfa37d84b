using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace Zaltanix.Core.Game.Server.Calls.InApp.Sales
{
    /// <summary>
    /// Buys one of the sales the server offers the player, paid in the store: the server checks
    /// the store's receipt of the sale's in-app, which serves once. The reply holds what the sale
    /// gave, the player's resources as the server counts them, and the player's sales.
    /// </summary>
    public class CallPurchaseSale : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonProperty("game_data", ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public IGameDynamicModel gameData;

        public GachaPrizesModel[] prizes;

        public CallPurchaseSale()
        {
            command = "/Sales/Purchase";
        }

        [JsonIgnore]
        public string saleId
        {
            set { AddParameter("saleId", value); }
        }

        [JsonIgnore]
        public string receipt
        {
            set { AddParameter("receipt", value); }
        }

        public class Factory : CallCreator<CallPurchaseSale>
        {
        }
    }
}
