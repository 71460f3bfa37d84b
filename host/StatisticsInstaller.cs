using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Frameworks.Statistics;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// The bindings of the statistics framework's prefab that the game's scenes hold: the
    /// statistics system and the statistic factory.
    /// </summary>
    public class StatisticsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindAllInterfacesAndSelf<StatisticsSystem>().To<StatisticsSystem>().AsSingle();
            Container.BindFactory<StatisticsDynamicModel, Statistic, Statistic.Factory>();
        }
    }
}
