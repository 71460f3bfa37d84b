/*
 * Wraps one statistic's dynamic data and reads its id from it; the nested Zenject factory builds a
 * Statistic from such data.
 */
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zenject;

namespace Zaltanix.Frameworks.Statistics
{
    public class Statistic
    {
        public Statistic(StatisticsDynamicModel data)
        {
            Data = data;
        }

        public StatisticsDynamicModel Data { get; private set; }

        public string Id
        {
            get { return Data.id; }
        }

        public class Factory : Factory<StatisticsDynamicModel, Statistic>
        {
        }
    }
}
