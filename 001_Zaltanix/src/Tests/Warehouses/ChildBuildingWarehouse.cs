/*
 * Warehouse of ChildBuilding that also accepts plain Building arguments by casting with as, so a
 * Building that is not a ChildBuilding reaches the base methods as null. Its own reference
 * resolution does nothing and always reports success.
 */
using Zaltanix.Core.Game.Base.Warehouses;
using D2 = Zaltanix.Frameworks;
using zaltanix.buildings;

namespace Zaltanix.Tests.Warehouses
{
    public class ChildBuildingWarehouse : zaltanix.corebase.DataWarehouse<ChildBuilding>
    {
        public void Register(string id, Building model)
        {
            base.Register(id, model as ChildBuilding);
        }

        public void RegisterAndResolve(string id, Building model)
        {
            base.RegisterAndResolve(id, model as ChildBuilding);
        }

        public bool ResolveReferences(Building model)
        {
            return base.ResolveReferences(model as ChildBuilding);
        }

        protected override bool ResolveReferences(ChildBuilding model)
        {
            return true;
        }
    }
}
