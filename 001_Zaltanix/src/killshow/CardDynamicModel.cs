namespace zaltanix.killshow
{
    /// <summary>
    /// A card the player owns: its id, its template and its level (0 is the first).
    /// </summary>
    public class CardDynamicModel
    {
        public string id;
        public string templateId;
        public int level;
    }
}
