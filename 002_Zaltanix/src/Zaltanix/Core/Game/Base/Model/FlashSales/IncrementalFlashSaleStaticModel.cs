namespace Zaltanix.Core.Game.Base.Model.FlashSales
{
    /// <summary>
    /// A flash sale of characters: it lasts duration seconds and sells for price of resource,
    /// giving tokens.
    /// </summary>
    public class IncrementalFlashSaleStaticModel
    {
        public string id;
        public int duration;
        public string resource;
        public int price;
        public int tokens;
    }
}
