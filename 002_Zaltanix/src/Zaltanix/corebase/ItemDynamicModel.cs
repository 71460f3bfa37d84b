namespace zaltanix.corebase
{
    /// <summary>
    /// One stack of items the player owns.
    /// </summary>
    public class ItemDynamicModel
    {
        public string id;
        public string templateId;
        public int quantity = 1;
        public int level = 1;
    }
}
