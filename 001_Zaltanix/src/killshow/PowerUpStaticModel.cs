/*
 * Pickup settings read by Newtonsoft.Json: respawn delays, per-type stat values indexed by enum,
 * the effect pool name and a match time-left cutoff.
 */
using Newtonsoft.Json;

namespace zaltanix.killshow
{
    public class PowerUpStaticModel
    {
        [JsonProperty]
        public float time_to_first_respawn;
        [JsonProperty]
        public float time_to_respawn;
        [JsonProperty]
        public float[] stats_values;
        [JsonProperty]
        public string effect_name;
        [JsonProperty]
        public float time_left_to_disable;
    }
}
