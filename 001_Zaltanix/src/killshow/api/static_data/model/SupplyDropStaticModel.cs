using Newtonsoft.Json;

namespace zaltanix.killshow.api.static_data.model
{
    /// <summary>
    /// The supply drops of a battle: the first falls first_drop_time seconds after the match
    /// starts, then one every drop_interval seconds, up to max_drops; each takes fall_time seconds
    /// to land, and gives back its picker's card charges and ultimate_charge of its ultimate.
    /// </summary>
    public class SupplyDropStaticModel
    {
        [JsonProperty]
        public string id;
        [JsonProperty]
        public float first_drop_time;
        [JsonProperty]
        public float drop_interval;
        [JsonProperty]
        public int max_drops;
        [JsonProperty]
        public float fall_time;
        [JsonProperty]
        public float ultimate_charge;
    }
}
