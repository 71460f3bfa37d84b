using Newtonsoft.Json;

namespace zaltanix.killshow.api.static_data.model
{
    /// <summary>
    /// A way to play a battle: its teams and their size, how long a round lasts (seconds), how long
    /// a dead character waits to come back (0: it does not, the battle goes on until one team is
    /// left), and the death area and supply drops it has (none when null).
    /// </summary>
    public class GameModeStaticModel
    {
        [JsonProperty]
        public string id;
        [JsonProperty]
        public bool is_online;
        [JsonProperty]
        public bool allow_ai;
        [JsonProperty]
        public bool show_start_countdown;
        [JsonProperty]
        public int teams;
        [JsonProperty]
        public int players_per_team;
        [JsonProperty]
        public float round_duration;
        [JsonProperty]
        public float respawn_time;
        [JsonProperty]
        public string death_area;
        [JsonProperty]
        public string supply_drop;

        public int maxPlayers
        {
            get { return teams * players_per_team; }
        }
    }
}
