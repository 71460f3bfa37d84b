namespace zaltanix.killshow
{
    /// <summary>
    /// A flash sale offered to the player: of which template, for which character, since when
    /// (Unix seconds) and whether it is shown.
    /// </summary>
    public class IncrementalFlashSaleDynamicModel
    {
        public string templateId;
        public string characterId;
        public long startTime;
        public bool show;
    }
}
