/*
 * Stores ChestModel objects by id; resolving any of them always succeeds.
 */
namespace zaltanix.corebase
{
    public class ChestWarehouse : DataWarehouse<ChestModel>
    {
    }
}
