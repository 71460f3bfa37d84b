namespace zaltanix.corebase
{
    /// <summary>
    /// A store purchase paid with a game resource.
    /// </summary>
    public class InGameStaticModel
    {
        public string id;
    }
}
