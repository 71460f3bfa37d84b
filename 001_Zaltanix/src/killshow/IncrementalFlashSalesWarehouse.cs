namespace zaltanix.killshow
{
    /// <summary>
    /// The flash sales offered to the player, by sale number.
    /// </summary>
    public class IncrementalFlashSalesWarehouse : zaltanix.corebase.DataWarehouse<IncrementalFlashSaleModel>
    {
    }
}
