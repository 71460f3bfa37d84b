namespace zaltanix.corebase
{
    /// <summary>
    /// Game-wide settings.
    /// </summary>
    public class ConfigurationStaticModel
    {
        public string id;
    }
}
