using Zaltanix.Frameworks.Statistics;
using zaltanix.corebase;

namespace Zaltanix.Game.Warehouses
{
    public class StatisticsWarehouse : DataWarehouse<Statistic>
    {
    }
}
