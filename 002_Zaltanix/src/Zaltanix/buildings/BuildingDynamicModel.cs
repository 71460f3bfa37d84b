namespace zaltanix.buildings
{
    /// <summary>
    /// One building of the player. Times are the server's Unix seconds; the flags are 1 or 0.
    /// While bIsBuilding, the level is the one under construction, done at buildEndTime.
    /// Production is counted up to lastProductionTime.
    /// </summary>
    public class BuildingDynamicModel
    {
        public string id;
        public string templateId;
        public int level;
        public int bIsBuilding;
        public int buildEndTime;
        public int bIsBoosted;
        public int boostEndTime;
        public int storedResources;
        public int lastProductionTime;
    }
}
