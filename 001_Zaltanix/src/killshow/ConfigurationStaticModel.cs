namespace zaltanix.killshow
{
    /// <summary>
    /// KillShow's configuration: the latency bounds (ms) between the connection's quality steps,
    /// and how many games a player is a newbie for.
    /// </summary>
    public class ConfigurationStaticModel : zaltanix.corebase.ConfigurationStaticModel
    {
        public int[] latency_ranges = new int[0];
        public int newbie_games;
    }
}
