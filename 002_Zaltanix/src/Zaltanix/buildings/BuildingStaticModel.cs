namespace zaltanix.buildings
{
    public class BuildingStaticModel
    {
        public string id;
    }
}
