/*
 * Remembers the in-app being bought and the last purchase's outcome. The store's callbacks set
 * that outcome through End before the caller's callback runs. The obsolete overload wraps its
 * callback into an OnPurchaseEnds.
 */
using System;
using Billing;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using Zenject;

namespace zaltanix.inapp
{
    /// <summary>
    /// Buys an in-app: the player pays in the device's store, then the server, given the store's
    /// receipt, gives the in-app. A purchase the player did not pay ends with result -1 and the
    /// server is not asked.
    /// </summary>
    public class InAppSystem : IInAppSystem
    {
        /// <summary>
        /// Put on a call that is never sent, so the caller can tell a cancelled purchase apart from
        /// any answer the server gives.
        /// </summary>
        private const int CALL_RESULT_CANCEL = -1;

        [Inject] private CallFactory _callFactory;

        public InAppStaticModel InApp { get; private set; }
        public PURCHASE_RESULT LastPurchaseResult { get; private set; }

        public void Initialize()
        {
            LastPurchaseResult = PURCHASE_RESULT.NONE;
        }

        [Obsolete("Purchase(InAppStaticModel, string, OnPurchase) method is deprecated, please use Purchase(InAppStaticModel, string, OnPurchaseEnds) instead.")]
        public void Purchase(InAppStaticModel inApp, string context, OnPurchase purchaseFinishedAction)
        {
            Purchase(inApp, context, new OnPurchaseEnds(call => purchaseFinishedAction?.Invoke(call)));
        }

        public void Purchase(InAppStaticModel inApp, string context, OnPurchaseEnds onPurchaseEnds)
        {
            // Set before the store opens, so it names this in-app while the purchase is under way
            // and after it fails.
            InApp = inApp;
            Store.Purchase(inApp.sku, receipt =>
            {
                // The store's receipt and the caller's context go to the server with the in-app's
                // id.
                var call = _callFactory.Create<CallInApp>();
                call.inAppId = inApp.id;
                call.receipt = receipt;
                call.context = context;
                call.Call(callObject => End(PURCHASE_RESULT.SUCCESS, call, onPurchaseEnds),
                    callObject => End(PURCHASE_RESULT.FAILED, call, onPurchaseEnds));
            }, () =>
            {
                // The cancel path still builds a call, so the callback gets a call object in every
                // case.
                var call = _callFactory.Create<CallInApp>();
                call.result = CALL_RESULT_CANCEL;
                End(PURCHASE_RESULT.CANCELED, call, onPurchaseEnds);
            });
        }

        private void End(PURCHASE_RESULT result, CallInApp call, OnPurchaseEnds onPurchaseEnds)
        {
            // Set before the callback, so code inside the callback reads this purchase's outcome.
            LastPurchaseResult = result;
            onPurchaseEnds?.Invoke(call);
        }
    }
}
