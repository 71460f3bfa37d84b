using System;
using Billing;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.inapp
{
    /// <summary>
    /// Buys a sale: the player pays its in-app in the device's store, then the server, given the
    /// store's receipt, decides whether the player may have the sale. A purchase the player did
    /// not pay ends in onFail and the server is not asked.
    /// </summary>
    public class SalesSystem : ISalesSystem
    {
        [Inject] private CallFactory _callFactory;
        [Inject] private IGameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;

        public void Purchase(string saleId, Action<CallPurchaseSale> onOk, Action onFail)
        {
            InAppStaticModel inApp = _gameStaticModel.GetInApp(_gameDynamicModel.GetSale(saleId).in_app);
            Store.Purchase(inApp.sku, receipt =>
            {
                var call = _callFactory.Create<CallPurchaseSale>();
                call.saleId = saleId;
                call.receipt = receipt;
                call.Call(callObject => onOk?.Invoke((CallPurchaseSale)callObject), callObject => onFail?.Invoke());
            }, () => onFail?.Invoke());
        }
    }
}
