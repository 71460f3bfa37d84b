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
        /// <summary>
        /// Round-trip times in milliseconds, rising: the battle's latency icons turn bad one for
        /// each range a ping exceeds.
        /// </summary>
        public int[] latency_ranges;
    }
}
