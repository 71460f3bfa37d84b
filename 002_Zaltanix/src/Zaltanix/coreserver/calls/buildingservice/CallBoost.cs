namespace zaltanix.coreserver.calls.buildingservice
{
    /// <summary>
    /// Multiplies the building's production for its template's boost time.
    /// </summary>
    public class CallBoost : CallBuilding
    {
        public CallBoost()
        {
            command = "/BuildingService/Boost";
        }

        public class Factory : CallCreator<CallBoost>
        {
        }
    }
}
