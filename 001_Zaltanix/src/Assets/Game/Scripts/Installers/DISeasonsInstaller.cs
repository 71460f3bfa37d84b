/*
 * Registers the seasons feature: factories that build Season and SeasonReward objects behind their
 * interfaces, plus one shared instance each of the two warehouses and SeasonSystem.
 */
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.System;
using Zaltanix.Game.Scripts.Warehouses;
using Zenject;

namespace Zaltanix.Assets.Game.Scripts.Installers
{
    public class DISeasonsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindFactory<ISeason, SeasonFactory>().To<Season>();
            Container.BindFactory<ISeasonReward, SeasonRewardFactory>().To<SeasonReward>();
            
            // BindAllInterfacesAndSelf with AsSingle makes every interface of the class and the
            // class itself resolve to the same single instance.
            Container.BindAllInterfacesAndSelf<SeasonsWarehouse>().To<SeasonsWarehouse>().AsSingle();
            Container.BindAllInterfacesAndSelf<SeasonRewardsWarehouse>().To<SeasonRewardsWarehouse>().AsSingle();
            Container.BindAllInterfacesAndSelf<SeasonSystem>().To<SeasonSystem>().AsSingle();
        }
    }
}
