/*
 * Reads and grows the player's statistics in the injected local-player model, creating each
 * statistic the first time progress is added to it.
 */
using Zaltanix.Core.Game.Base.Model.Statistics;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Frameworks.Statistics
{
    /// <summary>
    /// Keeps the statistics in the local player's dynamic model.
    /// </summary>
    public class StatisticsSystem : IStatisticsProvider
    {
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;

        public int GetProgressValue(string id, int defaultValue = 0)
        {
            StatisticsDynamicModel statistic = _gameDynamicModel.GetStatistic(id);
            return statistic == null ? defaultValue : statistic.int_value;
        }

        public void AddProgress(string id, int amount)
        {
            // Returns before any lookup, so a negative amount neither lowers a count nor creates a
            // statistic.
            if (amount < 0)
            {
                return;
            }
            StatisticsDynamicModel statistic = _gameDynamicModel.GetStatistic(id);
            if (statistic == null)
            {
                // A new statistic starts at 0 and is stored before the addition, so adding 3 to an
                // unknown id leaves it at 3.
                statistic = new StatisticsDynamicModel { id = id, string_value = string.Empty };
                _gameDynamicModel.SetStatistic(id, statistic);
            }
            statistic.int_value += amount;
        }
    }
}
