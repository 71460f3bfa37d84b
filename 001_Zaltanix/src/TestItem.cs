/*
 * Integration test for the item system, run against a freshly registered user. Start takes the
 * Zenject container from the scene, and TestRegister subscribes to sync errors and sends a
 * register call. Only the success callback starts the DoTest coroutine. DoTest resolves the
 * warehouses and models, fills the warehouses from the local player's dynamic model, and looks up
 * the PLAYERBASE and EQUIPMENT inventories. It then runs the crafting step and passes after a
 * one-second wait unless a step has failed. The step coroutines share the inventory fields and
 * report problems through Fail.
 */
using zaltanix;
using zaltanix.coreserver;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using System;
using System.Collections;
using UnityEngine;
using Zenject;

[IntegrationTest.DynamicTestAttribute("TestItem")]
[IntegrationTest.Timeout(30)]
public class TestItem : MonoBehaviour
{
	ItemSystem _itemSystem;
	IWarehouse<Item> _itemWarehouse;
	IWarehouse<Inventory> _inventoryWarehouse;
	IGameDynamicModel _gameDynamicModel;
	IGameStaticModel _gameStaticModel;

	DiContainer _container;
	IMessageBusGlobalSubscriber _messageBus;

	/// <summary>
	/// Set by Fail and checked by DoTest after a step, so a failed run does not go on to call
	/// IntegrationTest.Pass.
	/// </summary>
	bool _failed = false;

	Inventory inventory;
	Inventory equipment;

	void Start()
	{
		var sceneContext = FindObjectOfType<SceneContext>();
		_container = sceneContext.Container;

		TestRegister();
	}

	private void TestRegister()
	{
		_messageBus = _container.Resolve<IMessageBusGlobalSubscriber>();
		// The subscription is made before the register call, so a SyncErrorEvent raised at any
		// later point fails the test.
		_messageBus.SubscribeToGlobalBus<SyncErrorEvent>(OnSyncError);

		var call = _container.Resolve<CallUserRegister>();
		// Appending the current UTC time makes the device string differ between runs.
		call.device = "EDITOR TEST DEVICE-" + DateTime.UtcNow;

		// The first callback handles success and the second handles failure; the test body only
		// starts once registration has succeeded.
		call.Call(callObject =>
		{
			StartCoroutine(DoTest());
		}, callObject =>
		{
			IntegrationTest.Fail("Login error");
		});
	}

	private void OnSyncError(IMessageBusEvent busEvent)
	{
		IntegrationTest.Fail("Sync error");
	}

	IEnumerator DoTest()
	{
		_itemSystem = _container.Resolve<ItemSystem>();
		_itemWarehouse = _container.Resolve<IWarehouse<Item>>();
		_inventoryWarehouse = _container.Resolve<IWarehouse<Inventory>>();

		// The dynamic model is requested with the "localplayer" id, matching how it is bound.
		_gameDynamicModel = _container.Resolve<IGameDynamicModel>("localplayer");
		_gameStaticModel = _container.Resolve<IGameStaticModel>();

		// The warehouses must be filled before the Find lookups below can return these
		// inventories.
		InitWarehouses();

		var inventoryDynamicModel = _gameDynamicModel.GetInventoryByTemplateId("PLAYERBASE");
		inventory = _inventoryWarehouse.Find(inventoryDynamicModel.id);

		inventoryDynamicModel = _gameDynamicModel.GetInventoryByTemplateId("EQUIPMENT");
		equipment = _inventoryWarehouse.Find(inventoryDynamicModel.id);

		yield return StartCoroutine(TestCraftItem());
		if (_failed) yield break;

		yield return new WaitForSeconds(1);

		IntegrationTest.Pass();
	}

	/// <summary>
	/// Items are registered and resolved before any inventory is built, because each Inventory.Init
	/// receives the item warehouse. ResolvePending follows each batch of Register calls.
	/// </summary>
	void InitWarehouses()
	{
		foreach (var itemId in _gameDynamicModel.Items)
		{
			var itemDynamicModel = _gameDynamicModel.GetItem(itemId);
			var itemStaticModel = _gameStaticModel.GetItem(itemDynamicModel.templateId);

			var item = _container.Resolve<Item>();
			item.Init(itemStaticModel, itemDynamicModel);
			_itemWarehouse.Register(itemId, item);
		}

		_itemWarehouse.ResolvePending();

		foreach (var inventoryId in _gameDynamicModel.Inventories)
		{
			var inventoryDynamicModel = _gameDynamicModel.GetInventory(inventoryId);
			var inventoryStaticModel = _gameStaticModel.GetInventory(inventoryDynamicModel.templateId);

			var inventory = _container.Resolve<Inventory>();
			inventory.Init(inventoryStaticModel, inventoryDynamicModel, _itemWarehouse, _gameDynamicModel);
			_inventoryWarehouse.Register(inventoryId, inventory);
		}

		_inventoryWarehouse.ResolvePending();
	}

	/// <summary>
	/// Moves slot 0 of the player inventory to slot 2 of equipment. After a short wait, it checks
	/// with != that slot 2 holds the original item.
	/// </summary>
	IEnumerator TestMove()
	{
		var originalItem = inventory.GetItemBySlotPosition(0);
		var error = _itemSystem.Move(inventory.Id, 0, equipment.Id, 2);

		if (error != ErrorCodes.ItemsNone)
		{
			Fail("TestMove error: " + error);
			yield break;
		}

		yield return new WaitForSeconds(.2f);

		var item = equipment.GetItemBySlotPosition(2);

		if (item != originalItem)
		{
			Fail("TestMove not same item");
		}

		yield return new WaitForSeconds(.2f);
	}

	/// <summary>
	/// Swaps slots 1 and 3 in the player inventory, then expects the item from slot 1 in slot 3.
	/// </summary>
	IEnumerator TestSwap()
	{
		var originalItem = inventory.GetItemBySlotPosition(1);
		var error = _itemSystem.Swap(inventory.Id, 1, 3);

		if (error != ErrorCodes.ItemsNone)
		{
			Fail("TestSwap error: " + error);
			yield break;
		}

		yield return new WaitForSeconds(.2f);

		var item = inventory.GetItemBySlotPosition(3);

		if (item != originalItem)
		{
			Fail("TestSwap not same item");
		}

		yield return new WaitForSeconds(.2f);
	}

	/// <summary>
	/// Removes the whole quantity from slot 2, so after the wait the slot is expected to be empty.
	/// </summary>
	IEnumerator TestRemove()
	{
		var originalItem = inventory.GetItemBySlotPosition(2);
		var error = _itemSystem.Remove(inventory.Id, 2, originalItem.Quantity);

		if (error != ErrorCodes.ItemsNone)
		{
			Fail("TestSwap error: " + error);
			yield break;
		}

		yield return new WaitForSeconds(.2f);

		var item = inventory.GetItemBySlotPosition(2);

		if (item != null)
		{
			Fail("TestSwap item shouldn't be in the slot");
		}

		yield return new WaitForSeconds(.2f);
	}

	/// <summary>
	/// Improves the item in slot 0 of the CRAFTING inventory and expects its Level to read 2
	/// afterwards.
	/// </summary>
	IEnumerator TestImprove()
	{
		var inventoryModel = _inventoryWarehouse.Find("CRAFTING");
		var item = inventoryModel.GetItemBySlotPosition(0);

		var error = _itemSystem.ImproveItem(item.Id, inventoryModel);

		if (error != ErrorCodes.ItemsNone)
		{
			Fail("TestSwap error: " + error);
			yield break;
		}

		yield return new WaitForSeconds(0.5f);

		var item2 = inventoryModel.GetItemBySlotPosition(0);

		if (item.Level != 2)
		{
			Fail("TestImprove item level should be 2");
		}
	}

	/// <summary>
	/// Crafts ITEM_CRAFTING_2 into the CRAFTING inventory. Only the returned error code decides
	/// failure here.
	/// </summary>
	IEnumerator TestCraftItem()
	{
		var inventoryModel = _inventoryWarehouse.Find("CRAFTING");
		var itemModel = _gameStaticModel.GetItem("ITEM_CRAFTING_2");

		var error = _itemSystem.CraftItem(itemModel.id, inventoryModel);

		if (error != ErrorCodes.ItemsNone)
		{
			Fail("TestSwap error: " + error);
			yield break;
		}

		yield return new WaitForSeconds(0.5f);

		var item2 = inventoryModel.GetItemBySlotPosition(0);
	}

	/// <summary>
	/// Reports the failure and raises _failed so DoTest can stop early.
	/// </summary>
	void Fail(string text)
	{
		IntegrationTest.Fail(text);
		_failed = true;
	}
}
