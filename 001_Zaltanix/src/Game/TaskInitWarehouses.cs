/*
 * Runs the local player's model Init, then subscribes two bus events that each call
 * RefreshWarehouses, logs how many records each warehouse holds, and completes in the same call.
 * The static helpers share one pattern: for each id in the player's dynamic data, read the record,
 * fetch its static template by templateId, build the runtime object, register it under that id,
 * and call ResolvePending once after the loop.
 */
using System.Linq;
using UnityEngine;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.core.model.character;
using zaltanix.corebase;
using Zaltanix.Messaging;
using Zenject;

namespace zaltanix.game
{
    /// <summary>
    /// Boot task, once the player's data has come from the server: the local player's model builds
    /// the runtime model of each of its records in its warehouses, and builds those it lacks again
    /// whenever a call's reply changed its data (EventRefreshWarehouses, or EventGachaCallSuccessful
    /// after a reply with prizes or a battle's end).
    /// </summary>
    public class TaskInitWarehouses : zaltanix.taskmanager.Task
    {
        [Inject(Id = "localplayer")] zaltanix.killshow.GameDynamicModel _gameDynamicModel;
        [Inject] IMessageBus _messageBus;

        protected override void DoStart()
        {
            // Init runs before either subscription, so a refresh event can only reach a model that
            // has already been filled.
            _gameDynamicModel.Init();
            _messageBus.Subscribe<zaltanix.killshow.EventRefreshWarehouses>(e => _gameDynamicModel.RefreshWarehouses());
            // Both handlers ignore the event's content; any event of either type triggers the same
            // full RefreshWarehouses.
            _messageBus.Subscribe<zaltanix.coreserver.calls.gachas.EventGachaCallSuccessful>(e => _gameDynamicModel.RefreshWarehouses());
            Debug.Log("#warehouses# filled for the local player: " + _gameDynamicModel.characterWarehouse.Count<Character>() + " characters, "
                + _gameDynamicModel.cardWarehouse.Count() + " cards, " + _gameDynamicModel.skillWarehouse.Count() + " skills, "
                + _gameDynamicModel.itemWarehouse.Count() + " items, " + _gameDynamicModel.chestWarehouse.Count() + " chests, "
                + _gameDynamicModel.arenasWarehouse.Count() + " arenas, " + _gameDynamicModel.seasonsWarehouse.Count() + " seasons");
            // Nothing here waits on a callback, so the task completes within DoStart.
            Complete();
        }

        public static void InitCharacterWarehouse(IGameDynamicModel gameDynamicModel, IGameStaticModel gameStaticModel,
            IWarehouse<Character> warehouse, ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel> factory)
        {
            // The dynamic record supplies the templateId that picks the static model; the factory
            // gets both.
            foreach (var id in gameDynamicModel.Characters)
            {
                var data = gameDynamicModel.GetCharacter(id);
                warehouse.Register(id, factory.Create(gameStaticModel.GetCharacter(data.templateId), data));
            }
            // ResolvePending runs once, after every id has been registered.
            warehouse.ResolvePending();
        }

        public static void InitItemWarehouse(IGameDynamicModel gameDynamicModel, IGameStaticModel gameStaticModel,
            IWarehouse<Item> warehouse, DiContainer container)
        {
            foreach (var id in gameDynamicModel.Items)
            {
                var data = gameDynamicModel.GetItem(id);
                // Items come from the DI container, so they are built with their injections before
                // Init gives them their template and data.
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
                // Each inventory gets the item warehouse itself, along with the dynamic model.
                inventory.Init(gameStaticModel.GetInventory(data.templateId), data, items, gameDynamicModel);
                warehouse.Register(id, inventory);
            }
            warehouse.ResolvePending();
        }
    }
}
