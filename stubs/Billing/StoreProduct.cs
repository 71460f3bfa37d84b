// Stand-in for the device store's billing service: a product at the store's price.
namespace Billing
{
    public class StoreProduct
    {
        public string Sku;
        public string Price;
        public float PriceValue;
        public string CurrencySymbol;
    }
}
