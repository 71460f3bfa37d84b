using Newtonsoft.Json;
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.json;
using Zenject;

namespace zaltanix.coreserver.calls.buildingservice
{
    /// <summary>
    /// A call about one building of the player, at a time of the server's clock. The reply holds
    /// the building as the server keeps it, which replaces the values of the local player's copy
    /// (the copy's object stays the same) or becomes the copy.
    /// </summary>
    public abstract class CallBuilding : CallSessionBinded
    {
        [Inject(Id = "localplayer")]
        [JsonIgnore]
        public IGameDynamicModel dynamicData;

        [Inject]
        private IJsonSystem _jsonSystem;

        public string buildingId;
        public BuildingDynamicModel building;

        [JsonIgnore]
        public string Id
        {
            set { AddParameter("id", value); }
        }

        /// <summary>
        /// Unix seconds.
        /// </summary>
        [JsonIgnore]
        public int Time
        {
            set { AddParameter("time", value); }
        }

        protected override void OnTerminatedOk()
        {
            BuildingDynamicModel local = dynamicData.GetBuilding(buildingId);
            if (local == null)
            {
                dynamicData.SetBuilding(buildingId, building);
            }
            else if (local != building)
            {
                _jsonSystem.PopulateObject(_jsonSystem.SerializeObject(building), local);
            }
            base.OnTerminatedOk();
        }
    }
}
