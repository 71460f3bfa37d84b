namespace zaltanix.killshow
{
    /// <summary>
    /// KillShow's in-game offer: the framework's exchange of resources, with how the shop shows it
    /// (icon, category, featured frame colour) and the chest it gives, if any.
    /// </summary>
    public class InGameStaticModel : zaltanix.corebase.InGameStaticModel
    {
        public string icon;
        public int category_id;
        public string featured;
        public string chest_id;
    }
}
