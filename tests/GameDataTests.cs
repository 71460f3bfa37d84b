/*
 * Runs the JSON, game data and statistics integration scenes and checks how many tests each
 * yields. It then drives three cases directly: pooled views must show their models and be reused
 * rather than multiplied, and the warehouses scene's log must name the building warehouse. The
 * last case is a warehouse of models that link to each other by id, resolved, replaced and removed
 * in turn. The scene tests reset the player loop before and after, so one test's objects don't
 * carry into the next.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using UnityEngine;
using UnityEngine.StandIn;
using Zaltanix.Host;
using Zaltanix.Test.MVC;
using zaltanix.buildings;
using zaltanix.corebase;

namespace Zaltanix.Tests
{
    public class GameDataTests
    {
        [Theory]
        [InlineData("TestJson", 3)]
        [InlineData("TestGameData", 1)]
        [InlineData("TestStatistics", 3)]
        public void IntegrationTestsPassInTheirScene(string scene, int tests)
        {
            var results = IntegrationTestRunner.Run(scene);

            // Without the count, a scene whose tests didn't all run would still pass the
            // all-passed check.
            Assert.Equal(tests, results.Count);
            Assert.All(results, r => Assert.True(r.Passed, r.ToString()));
        }

        [Fact]
        public void PooledViewsShowTheirModelsAndAreReusedOnceFreed()
        {
            PlayerLoop.Reset();
            Scenes.OtherScenes["TestMVC"]();
            // A condition that is never true makes the loop run the whole 0.05 seconds, giving the
            // scene's objects frames to start.
            Loop.RunUntil(() => false, 0.05f);
            var test = UnityEngine.Object.FindObjectOfType<TestPooledController>();

            test.DoTest();
            var cats = test.Controller.GetComponentsInChildren<CatView>(true).Concat(test.GenericControllers[0].GetComponentsInChildren<CatView>(true)).ToList();
            // Views are counted between the two rounds, and the count must match after the second
            // round, so that round reused freed views instead of creating new ones.
            int views = UnityEngine.Object.FindObjectsOfType<AnimalView>().Length;
            test.DoTest();

            Assert.Equal(2, cats.Count(cat => cat.gameObject.activeSelf));
            Assert.All(cats, cat => Assert.StartsWith("Miau![", cat.Text.text));
            Assert.All(cats, cat => Assert.Equal("Purr", cat.ExtraText.text));
            Assert.Equal(views, UnityEngine.Object.FindObjectsOfType<AnimalView>().Length);
            Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<LaserView>().Length);
            PlayerLoop.Reset();
        }

        [Fact]
        public void TheWarehouseTaskFindsTheBuildingWarehouse()
        {
            PlayerLoop.Reset();
            var log = new List<string>();
            Application.LogCallback record = (message, trace, type) => log.Add(message);
            Application.logMessageReceived += record;
            Scenes.OtherScenes["TestWarehouses"]();
            Loop.RunUntil(() => false, 0.05f);
            Application.logMessageReceived -= record;

            Assert.Contains("Warehouse found:" + typeof(BuildingWarehouse), log);
            PlayerLoop.Reset();
        }

        [Fact]
        public void AWarehouseFindsReplacesAndForgetsItsModelsAndKeepsFailedOnesApart()
        {
            var warehouse = new CharacterLinks();
            warehouse.Register("a", "b");
            warehouse.Register("b", (string)null);
            warehouse.Register("c", "missing");

            // Fails because c links to "missing", which isn't registered yet; a and b resolve.
            Assert.False(warehouse.ResolvePending());
            Assert.Equal(new[] { "a", "b", "c" }, warehouse.Select(m => m.Id));
            warehouse.Register("missing", (string)null);
            // Registering "missing" lets the failed model c resolve on retry, and its Link becomes
            // that very instance.
            Assert.True(warehouse.ResolveFailed());
            Assert.Same(warehouse.Find("missing"), warehouse.Find("c").Link);

            var replacement = new Linked("b", null);
            warehouse.Register("b", replacement);
            Assert.Same(replacement, warehouse.Find("b"));
            Assert.Equal(4, warehouse.Count());
            warehouse.Unregister("b");
            Assert.Null(warehouse.Find("b"));
            // Fails again, because a still links to b, which was just unregistered.
            Assert.False(warehouse.ResolveAllReferences());
            // With b gone, "missing" is the only model left without a link id.
            Assert.Equal(new[] { "missing" }, warehouse.Find(m => m.LinkId == null).Select(m => m.Id));
        }

        private class Linked
        {
            public Linked(string id, string linkId)
            {
                Id = id;
                LinkId = linkId;
            }

            public string Id;
            public string LinkId;
            public Linked Link;
        }

        /// <summary>
        /// A warehouse whose models point at another model by id.
        /// </summary>
        private class CharacterLinks : DataWarehouse<Linked>
        {
            public void Register(string id, string linkId)
            {
                Register(id, new Linked(id, linkId));
            }

            /// <summary>
            /// A model with no link id resolves to a null Link; one with an id resolves only if the
            /// warehouse finds that id.
            /// </summary>
            protected override bool ResolveReferences(Linked model)
            {
                model.Link = model.LinkId == null ? null : Find(model.LinkId);
                return model.LinkId == null || model.Link != null;
            }
        }
    }
}
