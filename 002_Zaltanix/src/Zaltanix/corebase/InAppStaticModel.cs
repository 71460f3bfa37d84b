namespace zaltanix.corebase
{
    /// <summary>
    /// A store purchase paid with real money: the store's sku, and the resources it gives.
    /// </summary>
    public class InAppStaticModel
    {
        public string id;
        public string sku;
        public string resource1;
        public int amount1;
        public string resource2;
        public int amount2;
    }
}
