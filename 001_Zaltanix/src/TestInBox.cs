/*
 * Integration test that registers a fresh user and exercises the inbox. It logs the message count
 * and the first message's title, sender and loot, then claims that message and logs gold and gem
 * balances before and after the claim. It then lists the sorted message ids with their
 * expirations. A SyncErrorEvent on the global bus fails the test at any point, while the claim
 * outcome is only logged. The file also holds building coroutines that create, finish, upgrade,
 * boost and collect from buildings; they check each step's error code and record failures through
 * Fail.
 */
using System.Collections;
using zaltanix;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.calls.user;
using UnityEngine;
using Zaltanix.Core.Game.Base.Model.Inbox;
using System.Collections.Generic;
using zaltanix.coreserver.calls.inbox;
using Zaltanix.Core.Game.Base;
using Zaltanix.Core.Game.Base.Systems;
using Zenject;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase.user;
using zaltanix.corebase;
using System;

[IntegrationTest.DynamicTestAttribute("TestInBox")]
[IntegrationTest.TimeoutAttribute(60.0f)]
public class TestInBox : MonoBehaviour
{
	/// <summary>
	/// DoTest resolves both of these fields from the container again, so it does not rely on
	/// injection having filled them.
	/// </summary>
	[Inject]
	CoreInBoxSystem coreInBoxSystem;
	[Inject]
	UserController _userController;
	BuildingSystem _buildingSystem;
	Zaltanix.Core.Game.Base.Warehouses.IWarehouse<Building> _buildingWarehouse;
	DiContainer _container;
	bool _failed;
	IMessageBusGlobalSubscriber _messageBus;
	IGameDynamicModel _gameDynamicModel;
	IGameStaticModel _gameStaticModel;
	Zaltanix.Core.Game.Base.Warehouses.IWarehouse<Character> _characterWarehouse;
	ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel> _characterFactory;

	void Start()
	{
		var sceneContext = UnityEngine.Object.FindObjectOfType<SceneContext>();
		_container = sceneContext.Container;
		// Core game, login data management
		_failed = false;
		TestRegister();
	}

	void TestRegister()
	{
		_messageBus = _container.Resolve<IMessageBusGlobalSubscriber>();
		// The subscription comes before the register call, so a sync error raised during
		// registration already fails the test.
		_messageBus.SubscribeToGlobalBus<zaltanix.corebase.SyncErrorEvent>(OnSyncError);
		CallUserRegister callUserRegister = _container.Resolve<CallUserRegister>();
		// The UtcNow timestamp plus a random suffix from 0 to 999 keeps device names distinct even
		// for runs started within the same second.
		callUserRegister.device = "EDITOR TEST DEVICE-" + System.DateTime.UtcNow + "-" + UnityEngine.Random.Range(0,1000);
		callUserRegister.Call((CallBase callObject) =>
		{
			StartCoroutine(DoTest());
			return;
		}, (CallBase callObject) =>
		{
			IntegrationTest.Fail("Login error");
			return;
		});
	}

	void OnSyncError(IMessageBusEvent busEvent)
	{
		IntegrationTest.Fail("Sync error");
	}

	private IEnumerator DoTest()
	{
		_gameDynamicModel = _container.Resolve<IGameDynamicModel>("localplayer");
		_userController = _container.Resolve<UserController>();
		coreInBoxSystem = _container.Resolve<CoreInBoxSystem>();
		
		Debug.Log("MessageCount " + coreInBoxSystem.GetMessageCount());

		// Only the first id is inspected and claimed; with an empty inbox the test skips straight
		// to the sorted listing.
		List<string> messages = coreInBoxSystem.GetMessagesIds();

		if (messages.Count > 0){
			Debug.Log("MESSAGE index0 = " + messages[0]);
			Message message = coreInBoxSystem.GetMessage(messages[0]);
			Debug.Log("TITULO " + message.title.GetText());
			Debug.Log("FROM: " + message.from);
			Debug.Log("LOOT " + message.body.loot.Length);
			for(int i=0; i<message.body.loot.Length; i++){
				Debug.Log("LOOT " +  message.body.loot[i].json + "  " + message.body.loot[i].value);
			}

			Debug.Log("GOLD " + _userController.GetResourceAmount("gold"));
			Debug.Log("GEM " + _userController.GetResourceAmount("gems"));
			
			// Claim reports back through OnClaimOk or OnClaimError, and both only log balances, so
			// the claim result never decides pass or fail.
			coreInBoxSystem.Claim(message.id, OnClaimOk, OnClaimError);
			
		}

		// Each sorted id is logged next to its expiration so the order can be read in the log; the
		// order itself is not asserted.
		List<string> sortedMessages = coreInBoxSystem.GetSortedMessagesIds();
		for(int i=0; i<sortedMessages.Count; i++){
			Debug.Log("SORTED ID " + sortedMessages[i] + "  EXPIRATION " + coreInBoxSystem.GetMessage(sortedMessages[i]).expiration);
		}
		// The one-second wait gives the claim callback time to log before Pass ends the run, well
		// inside the 60-second timeout.
		yield return new WaitForSeconds(1);
		IntegrationTest.Pass();
	}

	void OnClaimOk(CallInBoxClaim call)
	{
		Debug.Log("CLAIM OK");
		Debug.Log("GOLD " + _userController.GetResourceAmount("gold"));
		Debug.Log("GEM " + _userController.GetResourceAmount("gems"));
	}

	void OnClaimError(CallInBoxClaim call)
	{
		Debug.Log("CLAIM ERROR " + call.errorCode);
		Debug.Log("GOLD " + _userController.GetResourceAmount("gold"));
		Debug.Log("GEM " + _userController.GetResourceAmount("gems"));
	}

	/// <summary>
	/// Creates a TOWER and waits 0.2 s. It then looks the building up in the warehouse and checks
	/// its id and template, and waits for construction to finish before upgrading it.
	/// </summary>
	private IEnumerator TestBuild()
	{
		string templateId = "TOWER";
		string buildingId = _buildingSystem.GetNewBuildingId(templateId);

		int error = _buildingSystem.Create(buildingId, templateId, true);

		if (error != ErrorCodes.BuildingsNone)
		{
			Fail("TestBuild Create error: " + error);
			yield break;
		}

		yield return new WaitForSeconds(0.2f);

		Building building = _buildingWarehouse.Find(buildingId);

		if (building == null || building.Id != buildingId || building.TemplateId != templateId)
		{
			Fail("TestBuild Invalid building");
			yield break;
		}

		// Each frame advances the building clock with UpdateTime until the building stops building
		// or CheckBuildCompletion reports it done.
		while (building.IsBuilding && !_buildingSystem.CheckBuildCompletion(building.Id))
		{
			yield return null;
			_buildingSystem.UpdateTime();
		}

		error = _buildingSystem.FinishBuild(buildingId, true);

		if (error != ErrorCodes.BuildingsNone)
		{
			Fail("TestBuild Finish error: " + error);
			yield break;
		}

		yield return new WaitForSeconds(0.2f);

		// Build is given the building's current level; afterwards the check expects the building
		// to be under construction again and to report level 1.
		error = _buildingSystem.Build(buildingId, building.Level, true);

		if (error != ErrorCodes.BuildingsNone || !building.IsBuilding || building.Level != 1)
		{
			Fail("TestBuild Build error: " + error + ", isBuilding: " + building.IsBuilding + ", level: " + building.Level);
			yield break;
		}

		yield return new WaitForSeconds(0.2f);
	}

	/// <summary>
	/// Follows the same create, wait and finish steps as TestBuild with TEST_MINE, then boosts
	/// production, waits one second and expects CollectResources to return more than zero.
	/// </summary>
	private IEnumerator TestCollect()
	{
		string templateId = "TEST_MINE";
		string buildingId = _buildingSystem.GetNewBuildingId(templateId);
		int error = _buildingSystem.Create(buildingId, templateId, true);

		if (error != ErrorCodes.BuildingsNone)
		{
			Fail("TestCollect Create error: " + error);
			yield break;
		}

		yield return new WaitForSeconds(0.2f);

		Building building = _buildingWarehouse.Find(buildingId);

		if (building == null || building.Id != buildingId || building.TemplateId != templateId)
		{
			Fail("TestCollect Invalid building");
			yield break;
		}

		while (building.IsBuilding && !_buildingSystem.CheckBuildCompletion(building.Id))
		{
			yield return null;
			_buildingSystem.UpdateTime();
		}

		error = _buildingSystem.FinishBuild(buildingId, true);

		if (error != ErrorCodes.BuildingsNone)
		{
			Fail("TestCollect Finish error: " + error);
			yield break;
		}

		yield return new WaitForSeconds(0.2f);

		error = _buildingSystem.BoostProduction(buildingId);

		if (error != ErrorCodes.BuildingsNone)
		{
			Fail("TestCollect Finish error: " + error);
			yield break;
		}

		yield return new WaitForSeconds(1.0f);

		int resourcesCollected = _buildingSystem.CollectResources(buildingId);

		if (resourcesCollected <= 0)
		{
			Fail("TestCollect resourcesCollected: " + resourcesCollected);
			yield break;
		}
	}

	/// <summary>
	/// CreateInstantly must leave the building present with IsBuilding already false, with no
	/// polling loop in between.
	/// </summary>
	private IEnumerator TestCreateInstantly()
	{
		Debug.LogWarning("TestCreateInstantly");
		string templateId = "SAWMILL";
		string buildingId = _buildingSystem.GetNewBuildingId(templateId);
		int error = _buildingSystem.CreateInstantly(buildingId, templateId, true);

		if (error != ErrorCodes.BuildingsNone)
		{
			Fail("TestCreateInstantly Create error: " + error);
			yield break;
		}

		yield return new WaitForSeconds(0.2f);

		Building building = _buildingWarehouse.Find(buildingId);

		if (building == null || building.Id != buildingId || building.TemplateId != templateId || building.IsBuilding)
		{
			Fail("TestCreateInstantly Invalid building");
			yield break;
		}
	}

	/// <summary>
	/// After a normal Create, FinishBuildInstantly is called right away without waiting for
	/// completion, and it must return BuildingsNone.
	/// </summary>
	private IEnumerator TestFinishBuildInstantly()
	{
		Debug.LogWarning("TestFinishBuildInstantly");
		string templateId = "TEST_MINE";
		string buildingId = _buildingSystem.GetNewBuildingId(templateId);
		int error = _buildingSystem.Create(buildingId, templateId, true);

		if (error != ErrorCodes.BuildingsNone)
		{
			Fail("TestFinishBuildInstantly Create error: " + error);
			yield break;
		}

		yield return new WaitForSeconds(0.2f);

		Building building = _buildingWarehouse.Find(buildingId);

		if (building == null || building.Id != buildingId || building.TemplateId != templateId)
		{
			Fail("TestFinishBuildInstantly Invalid building");
			yield break;
		}

		error = _buildingSystem.FinishBuildInstantly(buildingId, true);

		if (error != ErrorCodes.BuildingsNone)
		{
			Fail("TestFinishBuildInstantly Finish error: " + error);
			yield break;
		}
	}

	/// <summary>
	/// Besides reporting the failure, this sets _failed so a caller coroutine can stop early.
	/// </summary>
	void Fail(string text)
	{
		IntegrationTest.Fail(text);
		_failed = true;
	}
}
