using Newtonsoft.Json;

namespace zaltanix.killshow.api.static_data.model
{
    /// <summary>
    /// How long (seconds) the room waits at each lobby step, indexed by LobbySystem.eLobbyStep.
    /// </summary>
    public class LobbyStaticModel
    {
        [JsonProperty]
        public string id;
        [JsonProperty]
        public float[] step_countdowns;
    }
}
