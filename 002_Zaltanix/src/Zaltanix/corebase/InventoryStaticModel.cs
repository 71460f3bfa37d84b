namespace zaltanix.corebase
{
    /// <summary>
    /// An inventory's template: its number of slots, and the items (by template, with their
    /// quantities) a new player finds in its first slots.
    /// </summary>
    public class InventoryStaticModel
    {
        public string id;
        public int size;
        public string[] initial_items = new string[0];
        public int[] initial_quantities = new int[0];
    }
}
