/*
 * A warehouse of IIncrementalSale records, adding no members to DataWarehouse.
 */
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using zaltanix.corebase;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
    public class IncrementalSalesWarehouse : DataWarehouse<IIncrementalSale>
    {
    }
}
