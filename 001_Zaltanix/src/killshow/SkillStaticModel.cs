/*
 * Holds one skill's static definition, with every field marked for Newtonsoft.Json so it is filled
 * from JSON data; only description is computed.
 */
using UnityEngine;
using Newtonsoft.Json;
using Zaltanix.Core.Game.Utils;

namespace zaltanix.killshow
{
    public class SkillStaticModel
    {
        [JsonProperty]
        public readonly string id;
        [JsonProperty]
        public readonly string name;        
        [JsonProperty]
        public string input_type;
        [JsonProperty]
        public string minimap_type;
        [JsonProperty]
        public readonly string icon;        
        [JsonProperty]
        public float cooldown;
        [JsonProperty]
        public float[][] stats_values;
        [JsonProperty]
        public float ultimate_regeneration;
        [JsonProperty]
        public float ultimate_earned_per_hit;
        [JsonProperty]
        public bool destroy_obstacles;
        [JsonProperty]
        public bool moves_character;
        [JsonProperty]
        public string aim_ui;
        [JsonProperty]
        public int charges;
        [JsonProperty]
        public string projectile_name;
        [JsonProperty]
        public string effect_name;
        [JsonProperty]
        public string preview_effect_name;
        [JsonProperty]
        public string extra_effect_name;
        [JsonProperty]
        public float delay;

        /// <summary>
        /// Built from name, not stored: a skill named "DASH" gives "DASH_DESC", and a null name
        /// gives "_DESC" because string concatenation treats null as empty.
        /// </summary>
        public string description { get { return name + "_DESC"; } }
    }
}
