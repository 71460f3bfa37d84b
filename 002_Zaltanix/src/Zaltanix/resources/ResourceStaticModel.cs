namespace zaltanix.resources
{
    /// <summary>
    /// A currency or material the player holds an amount of. The premium one is bought with real
    /// money.
    /// </summary>
    public class ResourceStaticModel
    {
        public string id;
        public string icon;
        public bool premium;
    }
}
