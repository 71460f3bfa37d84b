namespace Zaltanix.Frameworks.Statistics
{
    /// <summary>
    /// The player's statistics: counts that only grow.
    /// </summary>
    public interface IStatisticsProvider
    {
        /// <summary>
        /// defaultValue when the player has no such statistic.
        /// </summary>
        int GetProgressValue(string id, int defaultValue = 0);
        /// <summary>
        /// Adds amount to the statistic, starting it at 0 if the player had none; a negative
        /// amount is ignored.
        /// </summary>
        void AddProgress(string id, int amount);
    }
}
