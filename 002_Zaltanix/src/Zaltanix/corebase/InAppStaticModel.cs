namespace zaltanix.corebase
{
    /// <summary>
    /// A store purchase paid with real money.
    /// </summary>
    public class InAppStaticModel
    {
        public string id;
    }
}
