using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.buildingservice
{
    /// <summary>
    /// Starts building a new building of a template, under the id the client chose.
    /// </summary>
    public class CallCreate : CallBuilding
    {
        public CallCreate()
        {
            command = "/BuildingService/Create";
        }

        [JsonIgnore]
        public string StaticId
        {
            set { AddParameter("static_id", value); }
        }

        public class Factory : CallCreator<CallCreate>
        {
        }
    }
}
