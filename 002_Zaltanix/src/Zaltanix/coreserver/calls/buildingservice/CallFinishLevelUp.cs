namespace zaltanix.coreserver.calls.buildingservice
{
    /// <summary>
    /// Ends the construction of the building, which must be done by the call's time.
    /// </summary>
    public class CallFinishLevelUp : CallBuilding
    {
        public CallFinishLevelUp()
        {
            command = "/BuildingService/FinishLevelUp";
        }

        public class Factory : CallCreator<CallFinishLevelUp>
        {
        }
    }
}
