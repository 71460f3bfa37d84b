/*
 * Extends the core character dynamic model with arsenal card ids, an elo value and skin ids read
 * from JSON.
 */
using zaltanix.core.model.character;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace zaltanix.killshow
{
    public class CharacterDynamicModel : zaltanix.core.model.character.CharacterDynamicModel
    {
        [JsonProperty]
        public List<string> arsenal;

        [JsonProperty]
        public int elo;

        [JsonProperty]
        public string[] skins;
    }
}
