namespace zaltanix.corebase
{
    /// <summary>
    /// An asset bundle the game can download.
    /// </summary>
    public class BundleModel
    {
        public string id;
    }
}
