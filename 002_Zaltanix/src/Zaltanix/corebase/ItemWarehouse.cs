/*
 * Item specialisation of DataWarehouse, adding no members of its own.
 */
namespace zaltanix.corebase
{
    public class ItemWarehouse : DataWarehouse<Item>
    {
    }
}
