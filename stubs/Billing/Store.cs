// Stand-in for the device store's billing service (Google Play billing): no purchase is paid, so
// every purchase ends unpaid, unless a test has said that the player pays for the sku; the store
// knows the prices of no product.
using System;
using System.Collections.Generic;

namespace Billing
{
    public static class Store
    {
        private static readonly List<string> _paying = new List<string>();

        /// <summary>
        /// For tests: the next purchase of the sku is paid (called again, one more).
        /// </summary>
        public static void SetPaid(string sku)
        {
            _paying.Add(sku);
        }

        /// <summary>
        /// A paid purchase answers the store's receipt for it; an unpaid one answers nothing.
        /// </summary>
        public static void Purchase(string sku, Action<string> onPaid, Action onNotPaid)
        {
            if (_paying.Remove(sku))
            {
                onPaid(sku + ":" + Guid.NewGuid().ToString("N"));
            }
            else
            {
                onNotPaid();
            }
        }

        public static void QueryProducts(IEnumerable<string> skus, Action<StoreProduct[]> onProducts)
        {
            onProducts(new StoreProduct[0]);
        }
    }
}
