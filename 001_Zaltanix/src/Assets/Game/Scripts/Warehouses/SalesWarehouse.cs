/*
 * A warehouse of ISale records, adding no members to DataWarehouse.
 */
using Zaltanix.Core.Game.Base.Model.Sales;
using zaltanix.corebase;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
    public class SalesWarehouse : DataWarehouse<ISale>
    {
    }
}
