namespace zaltanix.coreserver.calls.buildingservice
{
    /// <summary>
    /// Ends the construction of the building at the call's time, done or not.
    /// </summary>
    public class CallFinishLevelUpInstantly : CallBuilding
    {
        public CallFinishLevelUpInstantly()
        {
            command = "/BuildingService/FinishLevelUpInstantly";
        }

        public class Factory : CallCreator<CallFinishLevelUpInstantly>
        {
        }
    }
}
