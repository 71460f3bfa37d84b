using UnityEngine;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Statistics;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.game
{
    /// <summary>
    /// Boot task, once the player's data has come from the server: builds the runtime model of
    /// every record of the local player (and of every arena) and registers it in its warehouse.
    /// Items come before inventories, whose slots refer to them.
    /// </summary>
    public class TaskInitWarehouses : zaltanix.taskmanager.Task
    {
        [Inject(Id = "localplayer")] IGameDynamicModel _gameDynamicModel;
        [Inject] IGameStaticModel _gameStaticModel;
        [Inject] DiContainer _container;
        [Inject] IWarehouse<Player> _playerWarehouse;
        [Inject] IWarehouse<Character> _characterWarehouse;
        [Inject] IWarehouse<Item> _itemWarehouse;
        [Inject] IWarehouse<Inventory> _inventoryWarehouse;
        [Inject] BuildingSystem _buildingSystem;
        [Inject] IWarehouse<Statistic> _statisticWarehouse;
        [Inject] IWarehouse<Arena> _arenaWarehouse;
        [Inject] ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel> _characterFactory;

        protected override void DoStart()
        {
            foreach (var id in _gameDynamicModel.Players)
            {
                var player = _container.Resolve<Player>();
                player.Init(_gameDynamicModel.GetPlayer(id));
                _playerWarehouse.Register(id, player);
            }
            _playerWarehouse.ResolvePending();
            InitCharacterWarehouse(_gameDynamicModel, _gameStaticModel, _characterWarehouse, _characterFactory);
            InitItemWarehouse(_gameDynamicModel, _gameStaticModel, _itemWarehouse, _container);
            InitInventoryWarehouse(_gameDynamicModel, _gameStaticModel, _inventoryWarehouse, _itemWarehouse, _container);
            _buildingSystem.Init();
            foreach (var id in _gameDynamicModel.Statistics)
            {
                _statisticWarehouse.Register(id, new Statistic(_gameDynamicModel.GetStatistic(id)));
            }
            foreach (var id in _gameStaticModel.Arenas)
            {
                _arenaWarehouse.Register(id, new Arena(_gameStaticModel.GetArena(id)));
            }
            Debug.Log("#warehouses# filled for the local player: " + _gameDynamicModel.GetCharacterCount() + " characters, "
                + _gameDynamicModel.GetItemCount() + " items, " + _gameDynamicModel.GetInventoryCount() + " inventories, "
                + _gameDynamicModel.GetBuildingCount() + " buildings, " + _gameDynamicModel.GetStatisticsCount() + " statistics");
            Complete();
        }

        public static void InitCharacterWarehouse(IGameDynamicModel gameDynamicModel, IGameStaticModel gameStaticModel,
            IWarehouse<Character> warehouse, ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel> factory)
        {
            foreach (var id in gameDynamicModel.Characters)
            {
                var data = gameDynamicModel.GetCharacter(id);
                warehouse.Register(id, factory.Create(gameStaticModel.GetCharacter(data.templateId), data));
            }
            warehouse.ResolvePending();
        }

        public static void InitItemWarehouse(IGameDynamicModel gameDynamicModel, IGameStaticModel gameStaticModel,
            IWarehouse<Item> warehouse, DiContainer container)
        {
            foreach (var id in gameDynamicModel.Items)
            {
                var data = gameDynamicModel.GetItem(id);
                var item = container.Resolve<Item>();
                item.Init(gameStaticModel.GetItem(data.templateId), data);
                warehouse.Register(id, item);
            }
            warehouse.ResolvePending();
        }

        public static void InitInventoryWarehouse(IGameDynamicModel gameDynamicModel, IGameStaticModel gameStaticModel,
            IWarehouse<Inventory> warehouse, IWarehouse<Item> items, DiContainer container)
        {
            foreach (var id in gameDynamicModel.Inventories)
            {
                var data = gameDynamicModel.GetInventory(id);
                var inventory = container.Resolve<Inventory>();
                inventory.Init(gameStaticModel.GetInventory(data.templateId), data, items, gameDynamicModel);
                warehouse.Register(id, inventory);
            }
            warehouse.ResolvePending();
        }
    }
}
