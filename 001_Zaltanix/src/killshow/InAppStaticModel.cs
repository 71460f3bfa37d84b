namespace zaltanix.killshow
{
    /// <summary>
    /// KillShow's in-app offer: the framework's purchase and resources, with how the shop shows it
    /// (icon, category, featured frame colour, the price shown without store data) and what else it
    /// gives (a chest, a gacha view, character tokens).
    /// </summary>
    public class InAppStaticModel : zaltanix.corebase.InAppStaticModel
    {
        public string icon;
        public int category_id;
        public string featured;
        public float pseudoprice;
        public string chest;
        public string gacha;
        public string token_hero;
        public int token_amount;

        /// <summary>
        /// The offer's first (0) or second (1) resource.
        /// </summary>
        public string GetResourceType(int index)
        {
            return index == 0 ? resource1 : resource2;
        }

        public int GetResourceAmount(int index)
        {
            return index == 0 ? amount1 : amount2;
        }
    }
}
