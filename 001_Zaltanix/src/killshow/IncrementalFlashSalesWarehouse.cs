/*
 * Holds IncrementalFlashSaleModel items in the framework's DataWarehouse, adding nothing.
 */
using zaltanix.corebase;

namespace zaltanix.killshow
{
    public class IncrementalFlashSalesWarehouse : DataWarehouse<IncrementalFlashSaleModel>
    {
    }
}
