/*
 * Plain data holding a gold range and four token counts, with no logic or checks.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class GachaViewStaticModel
    {
        public int min_gold;
        public int max_gold;

        public int tokens;
        public int rare_tokens;
        public int epic_tokens;
        public int hero_tokens;
    }
}
