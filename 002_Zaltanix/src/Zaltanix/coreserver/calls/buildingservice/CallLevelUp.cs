namespace zaltanix.coreserver.calls.buildingservice
{
    /// <summary>
    /// Starts building the next level of the building.
    /// </summary>
    public class CallLevelUp : CallBuilding
    {
        public CallLevelUp()
        {
            command = "/BuildingService/LevelUp";
        }

        public class Factory : CallCreator<CallLevelUp>
        {
        }
    }
}
