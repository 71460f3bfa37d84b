namespace Zaltanix.Core.Game.Base.Model.FlashSales
{
    /// <summary>
    /// A flash sale of character tokens: tokens of the offered character for price of resource.
    /// </summary>
    public class IncrementalFlashSaleStaticModel
    {
        public string id;
        public string resource;
        public int price;
        public int tokens;
    }
}
