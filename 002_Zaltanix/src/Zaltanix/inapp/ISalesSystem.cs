/*
 * Buys a sale by id, reporting its server call or failure.
 */
using System;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;

namespace zaltanix.inapp
{
    public interface ISalesSystem
    {
        void Purchase(string saleId, Action<CallPurchaseSale> onOk, Action onFail);
    }
}
