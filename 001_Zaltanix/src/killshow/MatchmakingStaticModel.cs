using Newtonsoft.Json;

namespace zaltanix.killshow
{
    /// <summary>
    /// How players are matched: the lobby rooms are listed in and the SQL filters a room must pass
    /// (format strings over the room properties C0 to C4 and the party size), how long a
    /// disconnected player keeps its place (player_ttl, milliseconds) and the seconds between
    /// attempts to come back (wait_reconnect).
    /// </summary>
    public class MatchmakingStaticModel
    {
        [JsonProperty]
        public string id;
        [JsonProperty]
        public string lobby_name;
        [JsonProperty]
        public string[] lobby_filters;
        [JsonProperty]
        public int player_ttl;
        [JsonProperty]
        public float wait_reconnect;
    }
}
