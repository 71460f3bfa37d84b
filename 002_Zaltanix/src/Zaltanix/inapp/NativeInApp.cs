namespace zaltanix.inapp
{
    /// <summary>
    /// A product as the device's store sells it, at the store's price.
    /// </summary>
    public class NativeInApp
    {
        public string sku;
        public string price;
        public float priceValue;
        public string currencySymbol;
    }
}
