namespace zaltanix.coreserver.calls.buildingservice
{
    /// <summary>
    /// Raises the building to its next level with no construction.
    /// </summary>
    public class CallLevelUpInstantly : CallBuilding
    {
        public CallLevelUpInstantly()
        {
            command = "/BuildingService/LevelUpInstantly";
        }

        public class Factory : CallCreator<CallLevelUpInstantly>
        {
        }
    }
}
