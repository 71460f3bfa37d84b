namespace zaltanix.buildings
{
    public class BuildingDynamicModel
    {
        public string id;
        public string templateId;
        public int level;
        public int bIsBoosted;
        public int storedResources;
    }
}
