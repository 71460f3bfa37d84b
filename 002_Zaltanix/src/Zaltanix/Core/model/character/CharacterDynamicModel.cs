namespace zaltanix.core.model.character
{
    /// <summary>
    /// One character the player owns.
    /// </summary>
    public class CharacterDynamicModel
    {
        public string id;
        public string templateId;
        public int level;
    }
}
