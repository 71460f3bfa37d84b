using Newtonsoft.Json;

namespace zaltanix.killshow.api.static_data.model
{
    /// <summary>
    /// An obstacle of the maps: type is "WALL", "COVER" or "JUNGLE"; hp 0 makes it last the whole
    /// battle; cover_percentage is the share of damage that cover keeps off those inside it.
    /// </summary>
    public class ObstacleStaticModel
    {
        [JsonProperty]
        public string id;
        [JsonProperty]
        public string type;
        [JsonProperty]
        public float hp;
        [JsonProperty]
        public float cover_percentage;
    }
}
