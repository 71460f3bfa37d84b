/*
 * Integration test that walks one building through a chain of server calls: register a user,
 * create "HOUSE" as "House1", finish the level-up, level up instantly, boost, produce, then
 * collect. Each step resolves its call object from the scene's Zenject container and sets Id and
 * Time. Its success callback checks the building in the call's dynamicData before starting the
 * next step, so the steps run strictly one after another. Any error callback or failed check ends
 * the run with IntegrationTest.Fail, and only the collect step can call Pass. Most times are one
 * hour before local now; the produce step uses the server clock instead.
 */
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls.buildingservice;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.engine;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.calls;
using UnityEngine;
using Zenject;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using System;

public class TestCallCreate : MonoBehaviour
{
    [Inject] public IWebCallEngine webEngine;
    [Inject] public CallCreate callBuild;
    /// <summary>
    /// Reassigned in Start from the scene container; DoProduceTest reads this field for the server
    /// timestamp.
    /// </summary>
    [Inject] public ServerTimeController timeController;

    private CallUserRegister callRegister;
    private UserController player;
    
    void Start()
    {
        SceneContext sceneContext = FindObjectOfType<SceneContext>();
        DiContainer container = sceneContext.Container;
		
        callRegister = container.Resolve<CallUserRegister>();
        player = container.Resolve<UserController>();
        timeController = container.Resolve<ServerTimeController>();
        
        callRegister.device = "EDITOR TEST DEVICE";
        callRegister.Call(
            delegate (CallBase callObject)
            {
                CallUserRegister callUserRegister = (CallUserRegister) callObject;
                // Fails only when both hold: the nick does not start with "guest" and the session
                // is non-empty. A nick "guest42" goes on whatever the session; a nick "player1"
                // goes on only with an empty session.
                if( !player.GetNick().StartsWith("guest") && !string.IsNullOrEmpty(callUserRegister.session))
                {
                    IntegrationTest.Fail();
                    return;
                }

                CreateHouse();
            },
            delegate (CallBase callObject) { IntegrationTest.Fail(); }
        );
    }
    private void CreateHouse()
    {
        SceneContext sceneContext = FindObjectOfType<SceneContext>();
        DiContainer container = sceneContext.Container;
        IWebCallEngine webCall = container.Resolve<IWebCallEngine>();
        CallCreate buildReq = container.Resolve<CallCreate>();
        buildReq.StaticId = "HOUSE";
        buildReq.Id = "House1";
        // Unix time one hour before local now, cast to int.
        buildReq.Time = (int) TestUtil.UnixTimestampFromDateTime(DateTime.Now.Subtract(TimeSpan.FromHours(1)));

        buildReq.Call(
            delegate(CallBase callObject)
            {
                CallCreate callBuild = (CallCreate) callObject;
                // Looks up the id the response reports in buildingId; only a found building moves
                // on to the level-up step.
                if (callBuild.dynamicData.GetBuilding(callBuild.buildingId) != null)
                {
                    DoFinishLevelUpTest(callBuild.buildingId);
                }
                else
                {
                    IntegrationTest.Fail();
                }
            },
            delegate(CallBase callObject) { IntegrationTest.Fail(); }
        );
    }

    private void DoFinishLevelUpTest(string id)
    {
        SceneContext sceneContext = FindObjectOfType<SceneContext>();
        DiContainer container = sceneContext.Container;
        IWebCallEngine webCall = container.Resolve<IWebCallEngine>();
        CallFinishLevelUp levelUpReq = container.Resolve<CallFinishLevelUp>();

        levelUpReq.Id = id;
        // Ten seconds after a one-hour-ago timestamp computed the same way as the create time.
        levelUpReq.Time = 10 + (int) TestUtil.UnixTimestampFromDateTime(DateTime.Now.Subtract(TimeSpan.FromHours(1)));

        levelUpReq.Call(
            delegate(CallBase callObject)
            {
                CallFinishLevelUp callFinishLvlUp = (CallFinishLevelUp) callObject;
                // The explicit cast above throws rather than yielding null on a wrong type, so the
                // else branch runs only when callObject is null.
                if (callFinishLvlUp != null)
                {
                    DolevelUpInstantlyTest(callFinishLvlUp.buildingId);
                }
                else
                {
                    IntegrationTest.Fail();
                }
            },
            delegate(CallBase callObject) { IntegrationTest.Fail(); }
        );
    }
    private void DolevelUpInstantlyTest(string id)
    {
        SceneContext sceneContext = FindObjectOfType<SceneContext>();
        DiContainer container = sceneContext.Container;
        IWebCallEngine webCall = container.Resolve<IWebCallEngine>();
        CallLevelUpInstantly callLevelUp = container.Resolve<CallLevelUpInstantly>();

        callLevelUp.Id = id;
        callLevelUp.Time = (int) TestUtil.UnixTimestampFromDateTime(DateTime.Now.Subtract(TimeSpan.FromHours(1)));

        callLevelUp.Call(
            delegate(CallBase callObject)
            {
                // Reads the response through the captured callLevelUp rather than callObject, and
                // moves on only when the building is at level 1.
                BuildingDynamicModel building = callLevelUp.dynamicData.GetBuilding(callLevelUp.buildingId);
                if (building != null)
                {
                    if (building.level == 1)
                    {
                        // Passes on the id given to this method, not the one in the response.
                        DoBoostTest(id);
                    }
                    else
                    {
                        IntegrationTest.Fail();
                    }
                }
                else
                {
                    IntegrationTest.Fail();
                }
            },
            delegate(CallBase callObject) { IntegrationTest.Fail(); }
        );
    }
    private void DoBoostTest(string id)
    {
        SceneContext sceneContext = FindObjectOfType<SceneContext>();
        DiContainer container = sceneContext.Container;
        IWebCallEngine webCall = container.Resolve<IWebCallEngine>();
        CallBoost boostReq = container.Resolve<CallBoost>();

        boostReq.Id = id;
        boostReq.Time = (int) TestUtil.UnixTimestampFromDateTime(DateTime.Now.Subtract(TimeSpan.FromHours(1)));

        boostReq.Call(
            delegate(CallBase callObject)
            {
                BuildingDynamicModel building = boostReq.dynamicData.GetBuilding(id);
                if (building != null)
                {
                    // bIsBoosted is compared as a number; only 1 counts as boosted.
                    if (building.bIsBoosted == 1)
                    {
                        DoProduceTest(id);
                    }
                    else
                    {
                        IntegrationTest.Fail();
                    }
                }
                else
                {
                    IntegrationTest.Fail();
                }
            },
            delegate(CallBase callObject) { IntegrationTest.Fail(); }
        );
    }
    private void DoProduceTest(string id)
    {
        SceneContext sceneContext = FindObjectOfType<SceneContext>();
        DiContainer container = sceneContext.Container;
        IWebCallEngine webCall = container.Resolve<IWebCallEngine>();
        CallProduce produceReq = container.Resolve<CallProduce>();

        produceReq.Id = id;
        // Unlike the other steps, the time is 30 seconds past the server's timestamp, and the
        // check below expects exactly 6 stored resources.
        produceReq.Time = timeController.GetServerTimestamp() + 30;

        produceReq.Call(
            delegate(CallBase callObject)
            {
                BuildingDynamicModel building = produceReq.dynamicData.GetBuilding(produceReq.buildingId);
                if (building != null)
                {
                    if (building.storedResources == 6)
                    {
                        DoCollectTest(id);
                    }
                    else
                    {
                        IntegrationTest.Fail();
                    }
                }
                else
                {
                    IntegrationTest.Fail();
                }
            },
            delegate(CallBase callObject) { IntegrationTest.Fail(); }
        );
    }
    private void DoCollectTest(string id)
    {
        SceneContext sceneContext = FindObjectOfType<SceneContext>();
        DiContainer container = sceneContext.Container;
        IWebCallEngine webCall = container.Resolve<IWebCallEngine>();
        CallCollect collectReq = container.Resolve<CallCollect>();

        collectReq.Id = id;
        // The collect time goes back to one hour before local now, earlier than the produce time.
        collectReq.Time = (int) TestUtil.UnixTimestampFromDateTime(DateTime.Now.Subtract(TimeSpan.FromHours(1)));

        collectReq.Call(
            delegate(CallBase callObject)
            {
                BuildingDynamicModel building = collectReq.dynamicData.GetBuilding(collectReq.buildingId);
                if (building != null)
                {
                    // Collecting must leave the building with 0 stored resources for the whole
                    // chain to pass.
                    if (building.storedResources == 0)
                    {
                        IntegrationTest.Pass();
                    }
                    else
                    {
                        IntegrationTest.Fail();
                    }
                }
                else
                {
                    IntegrationTest.Fail();
                }
            },
            delegate(CallBase callObject) { IntegrationTest.Fail(); }
        );
    }

}
