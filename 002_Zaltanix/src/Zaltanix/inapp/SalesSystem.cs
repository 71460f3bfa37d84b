using System;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.inapp
{
    /// <summary>
    /// Buys the sales through the server, which decides whether the player may have the sale.
    /// </summary>
    public class SalesSystem : ISalesSystem
    {
        [Inject] private CallFactory _callFactory;

        public void Purchase(string saleId, Action<CallPurchaseSale> onOk, Action onFail)
        {
            var call = _callFactory.Create<CallPurchaseSale>();
            call.saleId = saleId;
            call.Call(callObject => onOk?.Invoke((CallPurchaseSale)callObject), callObject => onFail?.Invoke());
        }
    }
}
