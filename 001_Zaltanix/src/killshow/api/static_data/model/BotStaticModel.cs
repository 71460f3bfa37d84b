using Newtonsoft.Json;

namespace zaltanix.killshow.api.static_data.model
{
    /// <summary>
    /// A bot that fills an empty place of a battle: its name, the character it plays at a level
    /// and the cards it takes.
    /// </summary>
    public class BotStaticModel
    {
        [JsonProperty]
        public string id;
        [JsonProperty]
        public string name;
        [JsonProperty]
        public string character;
        [JsonProperty]
        public int level;
        [JsonProperty]
        public string[] arsenal;
    }
}
