/*
 * Declares purchase contracts for real-money and in-game offers. Both are initialized through
 * Zenject's IInitializable, and each exposes its offer and last purchase result.
 */
using System;

namespace zaltanix.inapp
{
    public interface IInAppSystem : Zenject.IInitializable
    {
        zaltanix.corebase.InAppStaticModel InApp { get; }
        PURCHASE_RESULT LastPurchaseResult { get; }

        /// <summary>
        /// Calling this overload raises a compiler warning; the other overload differs only in its
        /// callback type.
        /// </summary>
        [Obsolete("Purchase(InAppStaticModel, string, OnPurchase) method is deprecated, please use Purchase(InAppStaticModel, string, OnPurchaseEnds) instead.")]
        void Purchase(zaltanix.corebase.InAppStaticModel inApp, string context, OnPurchase purchaseFinishedAction);
        void Purchase(zaltanix.corebase.InAppStaticModel inApp, string context, OnPurchaseEnds onPurchaseEnds);
    }

    public interface IInGameSystem : Zenject.IInitializable
    {
        zaltanix.corebase.InGameStaticModel InGame { get; }
        PURCHASE_RESULT LastPurchaseResult { get; }
        /// <summary>
        /// The in-game system has only the OnPurchase overload, and it carries no obsolete marker.
        /// </summary>
        void Purchase(zaltanix.corebase.InGameStaticModel inGame, string context, OnPurchase purchaseFinishedAction);
    }
}
