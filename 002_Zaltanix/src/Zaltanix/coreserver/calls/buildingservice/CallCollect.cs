namespace zaltanix.coreserver.calls.buildingservice
{
    /// <summary>
    /// Gives the player what the building has stored by the call's time.
    /// </summary>
    public class CallCollect : CallBuilding
    {
        public CallCollect()
        {
            command = "/BuildingService/Collect";
        }

        public class Factory : CallCreator<CallCollect>
        {
        }
    }
}
