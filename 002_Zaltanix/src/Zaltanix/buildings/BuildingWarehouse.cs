/*
 * Stores Building models by id, keeping DataWarehouse's default resolution.
 */
using zaltanix.corebase;

namespace zaltanix.buildings
{
    public class BuildingWarehouse : DataWarehouse<Building>
    {
    }
}
