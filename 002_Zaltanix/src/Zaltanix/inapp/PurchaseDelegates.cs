using zaltanix.coreserver.calls.inapp;

namespace zaltanix.inapp
{
    /// <summary>
    /// The purchase's call, whose result is 1 when the server gave the purchase, 2 when it
    /// refused it, and -1 when the player did not pay (the server was not asked).
    /// </summary>
    public delegate void OnPurchase(CallInGame call);

    public delegate void OnPurchaseEnds(CallInApp call);
}
