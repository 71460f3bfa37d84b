/*
 * Building subclass adding a child_name string field, stored by ChildBuildingWarehouse.
 */
using zaltanix.buildings;

namespace Zaltanix.Tests.Warehouses
{
    public class ChildBuilding : Building
    {
        public string child_name;
    }
}
