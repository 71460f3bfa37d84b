/*
 * Binds ChildBuildingWarehouse and four corebase warehouses as singletons in the Zenject
 * container, each under its own type and every interface it implements, so a request for any of
 * those types resolves to one shared instance.
 */
using M = zaltanix.corebase;
using M2 = Zaltanix.Tests.Warehouses;

using UnityEngine;
using Zenject;

namespace Zaltanix.Tests.Warehouses
{
    public class DIChildWarehousesInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindAllInterfacesAndSelf<ChildBuildingWarehouse>().To<ChildBuildingWarehouse>().AsSingle();

            Container.BindAllInterfacesAndSelf<M.CharacterWarehouse>().To<M.CharacterWarehouse>().AsSingle();
            Container.BindAllInterfacesAndSelf<M.InventoryWarehouse>().To<M.InventoryWarehouse>().AsSingle();
            Container.BindAllInterfacesAndSelf<M.ItemWarehouse>().To<M.ItemWarehouse>().AsSingle();
            Container.BindAllInterfacesAndSelf<M.PlayerWarehouse>().To<M.PlayerWarehouse>().AsSingle();
        }
    }
}
