namespace zaltanix.killshow
{
    /// <summary>
    /// One flash sale offered to the player: the character whose tokens it sells, from startTime
    /// to endTime (Unix seconds), and whether the shop shows it.
    /// </summary>
    public class IncrementalFlashSaleDynamicModel
    {
        public string templateId;
        public string characterId;
        public int startTime;
        public int endTime;
        public bool show;
    }
}
