/*
 * Task whose start only logs the injected IWarehouse<Building>; if the field is null, nothing is
 * appended after the label.
 */
using zaltanix.buildings;
using Zaltanix.Core.Game.Base.Warehouses;

using UnityEngine;
using Zenject;

namespace Zaltanix.Tests.Warehouses
{
    public class TestChildBuildingWarehouseTask : zaltanix.taskmanager.Task
    {
        [Inject] IWarehouse<Building> _childBuildingsWarehouse;

        protected override void DoStart ()
        {
            Debug.Log ("Warehouse found:" + _childBuildingsWarehouse);
        }
    }
}
