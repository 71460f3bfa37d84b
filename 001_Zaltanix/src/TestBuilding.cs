/*
 * Integration test that drives BuildingSystem through four scenarios in a fixed order: build then
 * upgrade, build then boosted production and collection, instant creation, and instant finish of a
 * fresh build. Start takes the scene's Zenject container, and TestRegister subscribes to sync
 * errors and registers a user. Only a successful registration starts DoTest, which resolves the
 * services, fills the character warehouse and initialises the building system. Each scenario is a
 * coroutine that reports problems through Fail, which sets _failed so DoTest stops before the next
 * scenario; passing requires all four to finish without that flag.
 */
using System.Collections;
using zaltanix;
using zaltanix.buildings;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using zaltanix.game;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using zaltanix.core.model.character;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using UnityEngine;
using Zenject;
using ErrorCodes = zaltanix.ErrorCodes;

[IntegrationTest.DynamicTest("TestBuilding")]
[IntegrationTest.Timeout(60)]
public class TestBuilding : MonoBehaviour
{
    private BuildingSystem _buildingSystem;
    private IWarehouse<Building> _buildingWarehouse;
    private DiContainer _container;
    /// <summary>
    /// Set only by Fail. A scenario coroutine ending does not by itself say whether it failed, so
    /// DoTest checks this after each one.
    /// </summary>
    private bool _failed;
    private IMessageBusGlobalSubscriber _messageBus;
    private IGameDynamicModel _gameDynamicModel;
    private IGameStaticModel _gameStaticModel;
    private IWarehouse<Character> _characterWarehouse;
    private ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel> _characterFactory;

    private void Start()
    {
        SceneContext sceneContext = FindObjectOfType<SceneContext>();
        _container = sceneContext.Container;
        _failed = false;
        TestRegister();
    }

    private void TestRegister()
    {
        _messageBus = _container.Resolve<IMessageBusGlobalSubscriber>();
        // Subscribed before registering, so a sync error in any later step fails the test;
        // OnSyncError does not set _failed, so DoTest keeps stepping through the scenarios.
        _messageBus.SubscribeToGlobalBus<SyncErrorEvent>(OnSyncError);
        CallUserRegister callReq = _container.Resolve<CallUserRegister>();
        // UnityEngine.Random.Range(0, 1000) gives 0 to 999, which together with the time keeps
        // device strings apart between runs.
        callReq.device = "EDITOR TEST DEVICE-" + System.DateTime.UtcNow.ToString() + "-" + Random.Range(0, 1000);
        callReq.Call(
            delegate(CallBase callObject)
            {
                StartCoroutine(DoTest());
            },
            delegate(CallBase callObject) { IntegrationTest.Fail("Login error"); }
        );
    }

    private void OnSyncError(IMessageBusEvent busEvent)
    {
        IntegrationTest.Fail("Sync error");
    }

    private IEnumerator DoTest()
    {
        _buildingSystem = _container.Resolve<BuildingSystem>();
        _buildingWarehouse = _container.Resolve<IWarehouse<Building>>();
        // Resolves the binding with the "localplayer" identifier, not an unnamed
        // IGameDynamicModel.
        _gameDynamicModel = _container.Resolve<IGameDynamicModel>("localplayer");
        _gameStaticModel = _container.Resolve<IGameStaticModel>();
        _characterWarehouse = _container.Resolve<IWarehouse<Character>>();
        _characterFactory = _container.Resolve<ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>>();
            
        TaskInitWarehouses.InitCharacterWarehouse(_gameDynamicModel, _gameStaticModel, _characterWarehouse, _characterFactory);
        
        _buildingSystem.Init();

        // Yielding the nested coroutine waits for it to end before _failed is read.
        yield return StartCoroutine(TestBuild());
        if(_failed)
            yield break;
        
        yield return StartCoroutine(TestCollect());
        if(_failed)
            yield break;

        yield return StartCoroutine(TestCreateInstantly());
        if(_failed)
            yield break;

        yield return StartCoroutine(TestFinishBuildInstantly());
        if(_failed)
            yield break;

        yield return new WaitForSeconds(1);

        IntegrationTest.Pass();
    }

    IEnumerator TestBuild()
    {
        string templateId = "TOWER";
        // The id comes from GetNewBuildingId for the template and is the one the warehouse lookup
        // below must return.
        string buildingId = _buildingSystem.GetNewBuildingId(templateId);

        int error = _buildingSystem.Create(buildingId, templateId);

        if(error != ErrorCodes.BuildingsNone)
        {
            Fail("TestBuild Create error: " + error);
            yield break;
        }

        yield return new WaitForSeconds(0.2f);

        Building building = _buildingWarehouse.Find(buildingId);
        if(building == null || building.Id != buildingId || building.TemplateId != templateId)
        {
            Fail("TestBuild Invalid building");
            yield break;
        }

        // Polls once per frame, advancing the system's time after each frame, until the building
        // stops reporting IsBuilding or CheckBuildCompletion returns true. If neither happens, the
        // 60-second test timeout ends the run.
        while(building.IsBuilding && !_buildingSystem.CheckBuildCompletion(building.Id))
        {
            yield return null;
            _buildingSystem.UpdateTime();
        }

        error = _buildingSystem.FinishBuild(buildingId);

        if(error != ErrorCodes.BuildingsNone)
        {
            Fail("TestBuild Finish error: " + error);
            yield break;
        }

        yield return new WaitForSeconds(0.2f);

        // Starts another build at the current level; the check expects IsBuilding set and Level
        // equal to 1 straight after the call, with no wait.
        error = _buildingSystem.Build(buildingId, building.Level);

        if(error != ErrorCodes.BuildingsNone || !building.IsBuilding || building.Level != 1)
        {
            Fail("TestBuild Build error: " + error + ", isBuilding: " + building.IsBuilding + ", level: " + building.Level);
            yield break;
        }

        yield return new WaitForSeconds(0.2f);
    }

    IEnumerator TestCollect()
    {
        string templateId = "TEST_MINE";
        string buildingId = _buildingSystem.GetNewBuildingId(templateId);

        int error = _buildingSystem.Create(buildingId, templateId);

        if(error != ErrorCodes.BuildingsNone)
        {
            Fail("TestCollect Create error: " + error);
            yield break;
        }

        yield return new WaitForSeconds(0.2f);

        Building building = _buildingWarehouse.Find(buildingId);
        if(building == null || building.Id != buildingId || building.TemplateId != templateId)
        {
            Fail("TestCollect Invalid building");
            yield break;
        }

        while(building.IsBuilding && !_buildingSystem.CheckBuildCompletion(building.Id))
        {
            yield return null;
            _buildingSystem.UpdateTime();
        }

        error = _buildingSystem.FinishBuild(buildingId);

        if(error != ErrorCodes.BuildingsNone)
        {
            Fail("TestCollect Finish error: " + error);
            yield break;
        }

        yield return new WaitForSeconds(0.2f);

        // Production is boosted before a one-second wait, and CollectResources must then return a
        // positive count; zero or a negative value fails.
        error = _buildingSystem.BoostProduction(buildingId);

        if(error != ErrorCodes.BuildingsNone)
        {
            Fail("TestCollect Finish error: " + error);
            yield break;
        }

        yield return new WaitForSeconds(1);

        int resourcesCollected = _buildingSystem.CollectResources(buildingId);

        if(resourcesCollected <= 0)
        {
            Fail("TestCollect resourcesCollected: " + resourcesCollected);
            yield break;
        }
    }

    IEnumerator TestCreateInstantly()
    {
        Debug.LogWarning("TestCreateInstantly");
        string templateId = "SAWMILL";
        string buildingId = _buildingSystem.GetNewBuildingId(templateId);

        // Unlike Create, the check below also requires IsBuilding to be false, since no completion
        // loop runs for this building.
        int error = _buildingSystem.CreateInstantly(buildingId, templateId);

        if(error != ErrorCodes.BuildingsNone)
        {
            Fail("TestCreateInstantly Create error: " + error);
            yield break;
        }

        yield return new WaitForSeconds(0.2f);

        Building building = _buildingWarehouse.Find(buildingId);
        if(building == null || building.Id != buildingId || building.TemplateId != templateId || building.IsBuilding)
        {
            Fail("TestCreateInstantly Invalid building");
            yield break;
        }
    }

    IEnumerator TestFinishBuildInstantly()
    {
        Debug.LogWarning("TestFinishBuildInstantly");
        string templateId = "TEST_MINE";
        string buildingId = _buildingSystem.GetNewBuildingId(templateId);

        int error = _buildingSystem.Create(buildingId, templateId);

        if(error != ErrorCodes.BuildingsNone)
        {
            Fail("TestFinishBuildInstantly Create error: " + error);
            yield break;
        }

        yield return new WaitForSeconds(0.2f);

        Building building = _buildingWarehouse.Find(buildingId);
        if(building == null || building.Id != buildingId || building.TemplateId != templateId)
        {
            Fail("TestFinishBuildInstantly Invalid building");
            yield break;
        }

        // Called on a just-created building without the completion loop; only the returned error
        // code is checked.
        error = _buildingSystem.FinishBuildInstantly(buildingId);

        if(error != ErrorCodes.BuildingsNone)
        {
            Fail("TestFinishBuildInstantly Finish error: " + error);
            yield break;
        }
    }

    /// <summary>
    /// Reports the failure first, then sets the flag that DoTest reads after the current scenario
    /// returns.
    /// </summary>
    private void Fail(string text)
    {
        IntegrationTest.Fail(text);
        _failed = true;
    }
}
