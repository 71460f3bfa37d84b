/*
 * Plain JSON record describing a character offered in game: id, rarity, tokens, resource name and
 * price.
 */
using Newtonsoft.Json;

namespace zaltanix.killshow
{
    public class CharacterInGameStaticModel
    {
        [JsonProperty]
        public string id;

        [JsonProperty]
        public int rarity;

        [JsonProperty]
        public int tokens;

        [JsonProperty]
        public string resource;

        [JsonProperty]
        public int price;
    }
}
