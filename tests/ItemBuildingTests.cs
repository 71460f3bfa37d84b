/*
 * Exercises the player's items and buildings. Integration scenes run against a sandboxed server
 * with the sample game. A booted client's item and building systems check each operation locally
 * and send the accepted ones to the server, and the next boot refills the warehouses from the
 * server's kept state. Server-side checks wait on the loop until the server's player data changes.
 * The last test drives a building's timing and production without any server.
 */
using System.Collections.Specialized;
using System.Linq;
using Xunit;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.GameServer;
using Zaltanix.Host;
using Zaltanix.Kernel;
using zaltanix;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase;
using zaltanix.game;
using zaltanix.taskmanager;
using Zenject;

namespace Zaltanix.Tests
{
    /// <summary>
    /// The player's game data, items and buildings, against a server stand-in.
    /// </summary>
    public class ItemBuildingTests
    {
        // Codes of Zaltanix.Server.Engine.ECallServerError, which the server stand-in also compiles.
        private const int BuildingStateInvalid = 216;
        private const int BuildingUsedId = 215;
        private const int BuildingsInvalidTime = 250;
        private const int InventoryInvalidSlot = 512;
        private const int ItemsCraftingInsufficientItems = 351;
        private const int ItemsInvalidOperation = 302;
        private const int ItemsNoQuantity = 304;
        private const int ItemsNotUpgradable = 354;
        private const int ItemsSourceItemNotFound = 352;

        [Theory]
        [InlineData("TestItem", 1)]
        [InlineData("TestBuilding", 1)]
        [InlineData("TestExpirablePartialList", 4)]
        public void IntegrationTestsPassInTheirSceneAgainstTheServer(string scene, int tests)
        {
            // With the sample game, the server's single player has the data these scenes and the
            // later counts rely on.
            using (new ServerSandbox(sampleGame: true))
            {
                var results = IntegrationTestRunner.Run(scene);

                Assert.Equal(tests, results.Count);
                Assert.All(results, r => Assert.True(r.Passed, r.ToString()));
            }
        }

        [Fact]
        public void TheBootFillsThePlayersWarehousesFromTheServerAndTheNextBootFindsTheChangesKept()
        {
            using (var sandbox = new ServerSandbox(sampleGame: true))
            {
                // Each call boots the client again and returns a fresh container whose warehouses
                // come from the server's current state.
                DiContainer container = ServerSandbox.BootSampleGame();
                var items = container.Resolve<IWarehouse<Item>>();
                Assert.Equal(3, container.Resolve<IWarehouse<Character>>().Count());
                Assert.Equal(new[] { "PLAYERBASE", "EQUIPMENT", "CRAFTING" }, container.Resolve<IWarehouse<Inventory>>().Select(i => i.Id));
                Assert.Equal(4, items.Count());
                // Worked numbers: the crafting material starts at 5 and crafting ITEM_CRAFTING_2
                // takes 3, so the next boot reads 2.
                Assert.Equal(5, items.Find("ITEM_CRAFTING_1_CRAFTING_0").Quantity);

                Assert.Equal(ErrorCodes.ItemsNone, container.Resolve<ItemSystem>().CraftItem("ITEM_CRAFTING_2", container.Resolve<IWarehouse<Inventory>>().Find("CRAFTING")));
                // CraftItem reports success before the server has the new item, so the test waits
                // for it before rebooting.
                Assert.True(Loop.RunUntil(() => sandbox.Server.State.Players.Values.Single().items.ContainsKey("ITEM_CRAFTING_2_1"), 10f));

                container = ServerSandbox.BootSampleGame();
                items = container.Resolve<IWarehouse<Item>>();
                Assert.Equal(2, items.Find("ITEM_CRAFTING_1_CRAFTING_0").Quantity);
                Assert.Equal("ITEM_CRAFTING_2", items.Find("ITEM_CRAFTING_2_1").TemplateId);
            }
        }

        [Fact]
        public void ItemOperationsThatBreakTheRulesAreRefusedWithNothingChanged()
        {
            using (var sandbox = new ServerSandbox(sampleGame: true))
            {
                DiContainer container = ServerSandbox.BootSampleGame();
                var items = container.Resolve<ItemSystem>();
                var inventories = container.Resolve<IWarehouse<Inventory>>();
                Inventory crafting = inventories.Find("CRAFTING");
                // Set by any SyncErrorEvent; each refusal below must come from the client's own
                // checks, not from a disagreement with the server.
                bool syncError = false;
                container.Resolve<IMessageBusGlobalSubscriber>().SubscribeToGlobalBus<SyncErrorEvent>(e => syncError = true);

                Assert.Equal(ErrorCodes.ItemsNone, items.CraftItem("ITEM_CRAFTING_2", crafting));
                // After the first craft only 2 of the material remain, fewer than the 3 a craft
                // takes, so the second craft is refused.
                Assert.Equal(ItemsCraftingInsufficientItems, items.CraftItem("ITEM_CRAFTING_2", crafting));
                Assert.Equal(ItemsInvalidOperation, items.CraftItem("ITEM_SWORD", crafting));
                Assert.Equal(InventoryInvalidSlot, items.Move("PLAYERBASE", 0, "PLAYERBASE", 1));
                Assert.Equal(ItemsNoQuantity, items.Remove("PLAYERBASE", 2, 6));
                Assert.Equal(ItemsSourceItemNotFound, items.Swap("PLAYERBASE", 5, 0));
                // None of the refusals touched the crafting inventory, whose slots and quantity
                // still read as they did after the one craft.
                Assert.Equal(new[] { "ITEM_CRAFTING_1_CRAFTING_0", "ITEM_CRAFTING_2_1", null, null }, crafting.Data.slots);
                Assert.Equal(2, crafting.GetItemBySlotPosition(0).Quantity);

                // Removing 5 from slot 2 succeeds where 6 failed and empties the slot, so the slot
                // held 5.
                Assert.Equal(ErrorCodes.ItemsNone, items.Remove("PLAYERBASE", 2, 5));
                Assert.Equal(ErrorCodes.ItemsNone, items.Move("PLAYERBASE", 0, "EQUIPMENT", 3));
                Assert.Equal(ItemsNotUpgradable, items.ImproveItem("ITEM_CRAFTING_2_1", crafting));
                Assert.Equal(ErrorCodes.ItemsNone, items.ImproveItem("ITEM_CRAFTING_1_CRAFTING_0", crafting));
                PlayerData server = sandbox.Server.State.Players.Values.Single();
                // The upgrade reaches the server through the loop, so the level is polled; the
                // other changes are checked after it.
                Assert.True(Loop.RunUntil(() => server.items["ITEM_CRAFTING_1_CRAFTING_0"].level == 2, 10f));
                Assert.False(server.items.ContainsKey("ITEM_POTION_PLAYERBASE_2"));
                Assert.Equal("ITEM_SWORD_PLAYERBASE_0", server.inventories["EQUIPMENT"].slots[3]);
                Assert.Null(inventories.Find("PLAYERBASE").GetItemBySlotPosition(2));
                Assert.False(syncError);
            }
        }

        [Fact]
        public void AClientAheadOfTheServerGetsASyncError()
        {
            using (var sandbox = new ServerSandbox(sampleGame: true))
            {
                DiContainer container = ServerSandbox.BootSampleGame();
                bool syncError = false;
                container.Resolve<IMessageBusGlobalSubscriber>().SubscribeToGlobalBus<SyncErrorEvent>(e => syncError = true);
                // The server now holds less of the material than the client believes, so the
                // client accepts a craft that the server must refuse.
                sandbox.Server.State.Players.Values.Single().items["ITEM_CRAFTING_1_CRAFTING_0"].quantity = 1;

                Assert.Equal(ErrorCodes.ItemsNone, container.Resolve<ItemSystem>().CraftItem("ITEM_CRAFTING_2", container.Resolve<IWarehouse<Inventory>>().Find("CRAFTING")));
                // The refusal arrives as a SyncErrorEvent on the global bus after the client has
                // already reported success.
                Assert.True(Loop.RunUntil(() => syncError, 10f));
            }
        }

        [Fact]
        public void ABuildingFinishedBeforeItsTimeIsRefusedByClientAndServer()
        {
            using (var sandbox = new ServerSandbox(sampleGame: true))
            {
                DiContainer container = ServerSandbox.BootSampleGame();
                var buildings = container.Resolve<BuildingSystem>();

                // The building is created but still under construction. The client therefore
                // refuses finishing and boosting it, refuses a second creation with the same id,
                // and collects nothing.
                Assert.Equal(ErrorCodes.BuildingsNone, buildings.Create("SAWMILL_1", "SAWMILL"));
                Assert.Equal(BuildingsInvalidTime, buildings.FinishBuild("SAWMILL_1"));
                Assert.Equal(BuildingStateInvalid, buildings.BoostProduction("SAWMILL_1"));
                Assert.Equal(BuildingUsedId, buildings.Create("SAWMILL_1", "SAWMILL"));
                Assert.Equal(0, buildings.CollectResources("SAWMILL_1"));
                Assert.True(Loop.RunUntil(() => sandbox.Server.State.Players.Values.Single().buildings.ContainsKey("SAWMILL_1"), 10f));

                // Posts straight to the server, past the client's own time check, with a time one
                // second before the build ends.
                var reply = sandbox.Post("BuildingService/FinishLevelUp", new NameValueCollection
                {
                    { "session", container.Resolve<zaltanix.coreserver.CoreServerSettings>().session },
                    { "id", "SAWMILL_1" },
                    { "time", sandbox.Server.State.Players.Values.Single().buildings["SAWMILL_1"].buildEndTime - 1 + "" }
                });
                Assert.Equal(BuildingsInvalidTime, (int)reply["errorCode"]);
                // The server's refusal leaves the client's building still under construction.
                Assert.True(container.Resolve<IWarehouse<Building>>().Find("SAWMILL_1").IsBuilding);
            }
        }

        [Fact]
        public void ABuildingProducesWhenBuiltUpToItsCapacityAndFasterWhileBoosted()
        {
            // There are two levels. Level 0 has a 10-second build, a rate of 2 and a capacity of
            // 50; level 1 has a 20-second build, a rate of 3 and a capacity of 100. A boost
            // multiplies production by 3 for 5 seconds.
            var template = new BuildingStaticModel
            {
                id = "MINE", build_time = new[] { 10, 20 }, production_resource = "wood",
                production = new[] { 2f, 3f }, capacity = new[] { 50, 100 }, boost_factor = 3, boost_time = 5
            };
            var building = new Building();
            building.Init(template, new BuildingDynamicModel { id = "MINE_1", templateId = "MINE" });
            building.StartBuilding(0, 1000);

            // The build started at 1000 with 10 seconds to go, so at 1008 nothing has been
            // produced.
            building.Produce(1008);
            Assert.Equal(0, building.Data.storedResources);
            building.FinishBuilding(1012);
            building.Boost(1012);
            building.Produce(1020);
            // Worked: from 1010 to 1012 at rate 2 gives 4. From 1012 to 1020 is 8 seconds, and the
            // first 5 are boosted threefold, which counts as 3 + 15 = 18 seconds; at rate 2 that
            // gives 36, making 40 in all.
            Assert.Equal(2 * 2 + 2 * (8 + 5 * 2), building.Data.storedResources);
            Assert.Equal(0, building.Data.bIsBoosted);
            Assert.Equal(40, building.Collect(1020));
            // Eighty seconds at rate 2 would make 160, but storage stops at level 0's capacity of
            // 50.
            Assert.Equal(50, building.Collect(1100));
            Assert.False(building.IsMaxLevel);
            building.StartBuilding(1, 1100);
            // Starting level 1, the last one in the arrays, makes the building count as at its top
            // level.
            Assert.True(building.IsMaxLevel);
        }
    }
}
