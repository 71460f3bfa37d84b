namespace zaltanix.corebase
{
    /// <summary>
    /// A chest the player holds, or a free one offered to the player.
    /// </summary>
    public class ChestDynamicModel
    {
        public string id;
        public string templateId;
    }
}
