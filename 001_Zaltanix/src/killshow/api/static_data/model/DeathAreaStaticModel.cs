using Newtonsoft.Json;

namespace zaltanix.killshow.api.static_data.model
{
    /// <summary>
    /// The safe circle of a battle: start_time seconds after the match starts it shrinks from
    /// start_radius to end_radius over shrink_duration seconds; a character outside it loses
    /// damage_per_second HP every second.
    /// </summary>
    public class DeathAreaStaticModel
    {
        [JsonProperty]
        public string id;
        [JsonProperty]
        public float start_time;
        [JsonProperty]
        public float shrink_duration;
        [JsonProperty]
        public float start_radius;
        [JsonProperty]
        public float end_radius;
        [JsonProperty]
        public float damage_per_second;
    }
}
