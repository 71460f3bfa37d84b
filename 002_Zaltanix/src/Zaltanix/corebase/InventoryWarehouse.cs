/*
 * Inventory specialisation of DataWarehouse, adding no members of its own.
 */
namespace zaltanix.corebase
{
    public class InventoryWarehouse : DataWarehouse<Inventory>
    {
    }
}
