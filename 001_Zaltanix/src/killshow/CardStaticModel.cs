using Newtonsoft.Json;

namespace zaltanix.killshow
{
    /// <summary>
    /// An arsenal card's template: its rarity and kind, its number of levels, whether only tests
    /// use it, and per level
    /// what its next level costs (evolution_items fragments in evolution_quantity, and
    /// evolution_amounts of evolution_resources) and the experience it gives the player.
    /// </summary>
    public class CardStaticModel
    {
        public enum EArsenalType
        {
            None,
            Deploy
        }

        [JsonProperty]
        public string id;
        [JsonProperty]
        public int rarity;
        [JsonProperty]
        public EArsenalType type;
        [JsonProperty]
        public int max_level;
        [JsonProperty]
        public bool is_test;
        [JsonProperty]
        public string[] evolution_items = new string[0];
        [JsonProperty]
        public int[] evolution_quantity = new int[0];
        [JsonProperty]
        public string[] evolution_resources = new string[0];
        [JsonProperty]
        public int[] evolution_amounts = new int[0];
        [JsonProperty]
        public int[] experience_obtained = new int[0];
    }
}
