/*
 * Registers the sales feature: one shared SalesSystem and two shared warehouses, plus factories
 * that build Sale and IncrementalSale objects behind their interfaces.
 */
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Sales;
using zaltanix.inapp;
using Zenject;

namespace Zaltanix.Game.Installers
{
    public class DISalesInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindAllInterfacesAndSelf<SalesSystem>().To<SalesSystem>().AsSingle();
            Container.BindAllInterfacesAndSelf<SalesWarehouse>().To<SalesWarehouse>().AsSingle();
            // Injecting SaleFactory and calling Create yields a new Sale typed as ISale.
            Container.BindFactory<ISale, SaleFactory>().To<Sale>();
            
            Container.BindAllInterfacesAndSelf<IncrementalSalesWarehouse>().To<IncrementalSalesWarehouse>().AsSingle();
            Container.BindFactory<IIncrementalSale, IncrementalSaleFactory>().To<IncrementalSale>();
        }
    }
}
