using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using UnityEngine;
using UnityEngine.StandIn;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Host;
using Zaltanix.Kernel.Collections;
using Zaltanix.Test.MVC;
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.json;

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

            Assert.Equal(tests, results.Count);
            Assert.All(results, r => Assert.True(r.Passed, r.ToString()));
        }

        [Fact]
        public void PooledViewsShowTheirModelsAndAreReusedOnceFreed()
        {
            PlayerLoop.Reset();
            Scenes.OtherScenes["TestMVC"]();
            Loop.RunUntil(() => false, 0.05f);
            var test = UnityEngine.Object.FindObjectOfType<TestPooledController>();

            test.DoTest();
            var cats = test.Controller.GetComponentsInChildren<CatView>(true).Concat(test.GenericControllers[0].GetComponentsInChildren<CatView>(true)).ToList();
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

            Assert.False(warehouse.ResolvePending());
            Assert.Equal(new[] { "a", "b", "c" }, warehouse.Select(m => m.Id));
            warehouse.Register("missing", (string)null);
            Assert.True(warehouse.ResolveFailed());
            Assert.Same(warehouse.Find("missing"), warehouse.Find("c").Link);

            var replacement = new Linked("b", null);
            warehouse.Register("b", replacement);
            Assert.Same(replacement, warehouse.Find("b"));
            Assert.Equal(4, warehouse.Count());
            warehouse.Unregister("b");
            Assert.Null(warehouse.Find("b"));
            Assert.False(warehouse.ResolveAllReferences());
            Assert.Equal(new[] { "missing" }, warehouse.Find(m => m.LinkId == null).Select(m => m.Id));
        }

        [Fact]
        public void PopulatingADictionaryReplacesItsEntriesAndKeepsTheOthers()
        {
            var target = new Dictionary<string, int> { { "a", 1 }, { "b", 2 } };

            new JsonSystem().PopulateDictionary(target, new Dictionary<string, int> { { "b", 20 }, { "c", 30 } });

            Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 20 }, { "c", 30 } }, target);
        }

        [Fact]
        public void AnEntryExpiresAfterItsLifetimeUntilUpdatedAndIsCompleteOnlyOnceUpdated()
        {
            var clock = new Clock();
            var list = new ExpirablePartialUniqueList<string>(clock, 10);
            list.Add("x");

            clock.Now = clock.Now.AddSeconds(9.5);
            Assert.False(list.IsExpired("x"));
            Assert.Equal(0.5f, list.CalculateTimeToExpire("x"), 3);
            clock.Now = clock.Now.AddSeconds(0.5);
            Assert.True(list.IsExpired("x"));
            Assert.False(list.IsComplete("x"));

            list.SetAsUpdated("x");
            Assert.False(list.IsExpired("x"));
            Assert.True(list.IsComplete("x"));
            Assert.Throws<ArgumentException>(() => list.Add("x"));
            list.Remove("x");
            Assert.Throws<KeyNotFoundException>(() => list.IsExpired("x"));
        }

        private class Clock : ITimeProvider
        {
            public DateTime Now = new DateTime(2020, 1, 1);

            public DateTime GetServerTime()
            {
                return Now;
            }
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

            protected override bool ResolveReferences(Linked model)
            {
                model.Link = model.LinkId == null ? null : Find(model.LinkId);
                return model.LinkId == null || model.Link != null;
            }
        }
    }
}
