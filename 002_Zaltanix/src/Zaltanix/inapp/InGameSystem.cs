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

        private void End(PURCHASE_RESULT result, CallInGame call, OnPurchase purchaseFinishedAction)
        {
            LastPurchaseResult = result;
            purchaseFinishedAction?.Invoke(call);
        }
    }
}
