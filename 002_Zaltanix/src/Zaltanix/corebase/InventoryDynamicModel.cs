namespace zaltanix.corebase
{
    /// <summary>
    /// One inventory of the player: the id of the item in each slot, null for an empty slot.
    /// </summary>
    public class InventoryDynamicModel
    {
        public string id;
        public string templateId;
        public string[] slots = new string[0];
    }
}
