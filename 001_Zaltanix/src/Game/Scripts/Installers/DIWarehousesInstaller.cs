/*
 * Registers the game's warehouses, one per kind of stored object: buildings, characters,
 * inventories, items, players, progress, arenas, statistics and chests. Each pair of lines follows
 * the same pattern: the concrete warehouse is bound once as a singleton created while the
 * container is built, and the generic IWarehouse of its object type is forwarded to it with
 * FromResolve. Code that asks for IWarehouse of an object type and code that asks for the concrete
 * warehouse therefore receive the same instance, so data stored through one is visible through the
 * other.
 */
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Statistics;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase;
using zaltanix.game;
using Zaltanix.Game.Warehouses;
using UnityEngine;
using Zenject;

namespace Game.Scripts.Installers
{
    public class DIWarehousesInstaller : MonoInstaller
    {
     
        public override void InstallBindings()
        {
            // FromResolve adds no instance of its own; it looks up the BuildingWarehouse binding
            // on the next line, so the order of these two lines does not matter.
            Container.Bind<IWarehouse<Building>>().To<BuildingWarehouse>().FromResolve();
            Container.Bind<BuildingWarehouse>().AsSingle().NonLazy();
            
            Container.Bind<IWarehouse<Character>>().To<CharacterWarehouse>().FromResolve();
            Container.Bind<CharacterWarehouse>().AsSingle().NonLazy();

            Container.Bind<IWarehouse<Inventory>>().To<InventoryWarehouse>().FromResolve();
            Container.Bind<InventoryWarehouse>().AsSingle().NonLazy();
            
            Container.Bind<IWarehouse<Item>>().To<ItemWarehouse>().FromResolve();
            Container.Bind<ItemWarehouse>().AsSingle().NonLazy();
            
            Container.Bind<IWarehouse<Player>>().To<PlayerWarehouse>().FromResolve();
            Container.Bind<PlayerWarehouse>().AsSingle().NonLazy();
            
            Container.Bind<IWarehouse<Progress>>().To<ProgressWarehouse>().FromResolve();
            Container.Bind<ProgressWarehouse>().AsSingle().NonLazy();

            Container.Bind<IWarehouse<Zaltanix.Core.Game.Arenas.Arena>>().To<ArenasWarehouse>().FromResolve();
            Container.Bind<ArenasWarehouse>().AsSingle().NonLazy();

            // Arena and Statistic are written with full namespaces here, so each binding names
            // exactly one type.
            Container.Bind<IWarehouse<Zaltanix.Frameworks.Statistics.Statistic>>().To<StatisticsWarehouse>()
                .FromResolve();
            Container.Bind<StatisticsWarehouse>().AsSingle().NonLazy();

            Container.Bind<IWarehouse<ChestModel>>().To<ChestWarehouse>().FromResolve();
            Container.Bind<ChestWarehouse>().AsSingle().NonLazy();
        }
    }
}
