using Zaltanix.Core.Analytics;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using Zenject;

namespace zaltanix.inapp
{
    /// <summary>
    /// Buys an in-game offer through the server, which takes its cost from the player's
    /// resources.
    /// </summary>
    public class InGameSystem : IInGameSystem
    {
        [Inject] private CallFactory _callFactory;
        [Inject] private IAnalyticsProvider _analytics;

        public InGameStaticModel InGame { get; private set; }
        public PURCHASE_RESULT LastPurchaseResult { get; private set; }

        public void Initialize()
        {
            LastPurchaseResult = PURCHASE_RESULT.NONE;
        }

        public void Purchase(InGameStaticModel inGame, string context, OnPurchase purchaseFinishedAction)
        {
            InGame = inGame;
            var call = _callFactory.Create<CallInGame>();
            call.inGameId = inGame.id;
            call.context = context;
            call.Call(callObject => End(PURCHASE_RESULT.SUCCESS, call, purchaseFinishedAction),
                callObject => End(PURCHASE_RESULT.FAILED, call, purchaseFinishedAction));
        }

        /// <summary>
        /// Tells analytics of a purchase made in game: price of resourceId spent on purchaseId,
        /// and the amount of a resource it gave, if any.
        /// </summary>
        public void SendEvents(string purchaseId, int price, string resourceId, int receivedAmount = 0, string receivedResourceId = null)
        {
            _analytics.SendEvent(new ResourceEvent(ResourceEvent.EType.Subtraction, "InGame", purchaseId, price, resourceId));
            if (receivedAmount > 0)
            {
                _analytics.SendEvent(new ResourceEvent(ResourceEvent.EType.Addition, "InGame", purchaseId, receivedAmount, receivedResourceId));
            }
        }

        private void End(PURCHASE_RESULT result, CallInGame call, OnPurchase purchaseFinishedAction)
        {
            LastPurchaseResult = result;
            purchaseFinishedAction?.Invoke(call);
        }
    }
}
