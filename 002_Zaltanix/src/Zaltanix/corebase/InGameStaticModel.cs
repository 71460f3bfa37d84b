namespace zaltanix.corebase
{
    /// <summary>
    /// A store purchase paid with a game resource: it costs amount of resource and gives
    /// amount_result of result_resource.
    /// </summary>
    public class InGameStaticModel
    {
        public string id;
        public string resource;
        public int amount;
        public string result_resource;
        public int amount_result;
    }
}
