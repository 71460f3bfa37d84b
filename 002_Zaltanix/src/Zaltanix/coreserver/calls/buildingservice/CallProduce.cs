namespace zaltanix.coreserver.calls.buildingservice
{
    /// <summary>
    /// Counts what the building has made up to the call's time.
    /// </summary>
    public class CallProduce : CallBuilding
    {
        public CallProduce()
        {
            command = "/BuildingService/Produce";
        }

        public class Factory : CallCreator<CallProduce>
        {
        }
    }
}
