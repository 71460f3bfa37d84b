namespace zaltanix.corebase
{
    /// <summary>
    /// Game-wide settings.
    /// </summary>
    public class ConfigurationStaticModel
    {
        public string id;
        /// <summary>
        /// How many messages the chat keeps for each channel.
        /// </summary>
        public int max_history_messages;
    }
}
