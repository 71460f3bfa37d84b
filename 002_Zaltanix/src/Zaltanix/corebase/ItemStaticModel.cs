namespace zaltanix.corebase
{
    /// <summary>
    /// An item's template. Crafting it takes craft_amounts[i] of craft_items[i] from the crafting
    /// inventory; an item with no craft_items cannot be crafted.
    /// </summary>
    public class ItemStaticModel
    {
        public string id;
        /// <summary>
        /// How many fit in one slot.
        /// </summary>
        public int max_stack = 1;
        public int max_level = 1;
        public string[] craft_items = new string[0];
        public int[] craft_amounts = new int[0];
    }
}
