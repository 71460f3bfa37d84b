namespace zaltanix.buildings
{
    /// <summary>
    /// A building's template. The arrays are indexed by level: level 0 is the new building, and
    /// the building can rise as far as build_time has entries. Once built it makes
    /// production[level] of production_resource a second, up to capacity[level] stored, and
    /// boost_factor times as much for boost_time seconds after a boost.
    /// </summary>
    public class BuildingStaticModel
    {
        public string id;
        public int[] build_time = new int[0];
        public string production_resource;
        public float[] production = new float[0];
        public int[] capacity = new int[0];
        public int boost_factor = 1;
        public int boost_time;
    }
}
