using System.Collections.Generic;

namespace zaltanix.killshow
{
    /// <summary>
    /// The supply drops falling or lying on the map, and how many the battle has had.
    /// </summary>
    public class SupplyDropModel
    {
        public List<SupplyDropController> supplyDrops = new List<SupplyDropController>();
        public int dropsCreated;
        public float nextDropTime;
    }
}
