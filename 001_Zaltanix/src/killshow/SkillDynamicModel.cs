namespace zaltanix.killshow
{
    /// <summary>
    /// A skill at a level (0 is the first).
    /// </summary>
    public class SkillDynamicModel
    {
        public string templateId;
        public int level;
    }
}
