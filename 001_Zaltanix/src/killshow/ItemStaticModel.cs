using System.Collections.Generic;

namespace zaltanix.killshow
{
    /// <summary>
    /// KillShow's item: a fragment of the character or arsenal card named by entity_id; its first
    /// category says which ("character_fragment" for a character).
    /// </summary>
    public class ItemStaticModel : zaltanix.corebase.ItemStaticModel
    {
        public string entity_id;
        public List<string> Categories = new List<string>();
    }
}
