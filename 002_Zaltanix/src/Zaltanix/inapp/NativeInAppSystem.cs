/*
 * At initialization, asks the store once for the products matching the skus of every in-app in the
 * static model. Each product the store returns is kept under its sku. areNativeInAppsLoaded turns
 * true only inside the store's reply, so callers should check it before reading prices.
 */
using System.Collections.Generic;
using System.Linq;
using Billing;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.inapp
{
    /// <summary>
    /// The store's own prices of the game's in-apps, by sku, once the store has answered.
    /// </summary>
    public class NativeInAppSystem : IInitializable
    {
        [Inject] private IGameStaticModel _gameStaticModel;

        public bool areNativeInAppsLoaded { get; private set; }
        public Dictionary<string, NativeInApp> nativeInApps { get; } = new Dictionary<string, NativeInApp>();

        public void Initialize()
        {
            var skus = _gameStaticModel.InApps.Select(id => _gameStaticModel.GetInApp(id).sku).ToArray();
            Store.QueryProducts(skus, products =>
            {
                foreach (StoreProduct product in products)
                {
                    // A sku the store does not return gets no entry, so a lookup can miss even
                    // after loading.
                    nativeInApps[product.Sku] = new NativeInApp
                    {
                        sku = product.Sku,
                        price = product.Price,
                        priceValue = product.PriceValue,
                        currencySymbol = product.CurrencySymbol
                    };
                }
                areNativeInAppsLoaded = true;
            });
        }
    }
}
