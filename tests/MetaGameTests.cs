/*
 * Runs the game's meta features end to end and checks both sides of each exchange. Most tests open
 * a ServerSandbox, boot the client with Boot or ServerSandbox.BootSampleGame, and resolve systems
 * from the resulting Zenject container. They then pump the player loop with Loop.RunUntil until a
 * success or error callback fires. Assertions usually compare the client's view (UserController,
 * warehouses, menus) with the server's PlayerData in sandbox.Server.State, so a change to either
 * side must keep them in step. The seasons and bundle tests build their own objects without a
 * server and reset the PlayerLoop themselves.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.System;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Bundles;
using Zaltanix.GameServer;
using Zaltanix.Host;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls.inapp;
using zaltanix.gacha;
using zaltanix.inapp;
using zaltanix.ranking;
using zaltanix.taskmanager;
using zaltanix.ui;
using Zenject;

namespace Zaltanix.Tests
{
    /// <summary>
    /// Quests, seasons, sales, purchases, inbox, spins, ranking, friends, bundles and video ads,
    /// through the host's scenes and boot against a server stand-in.
    /// </summary>
    public class MetaGameTests
    {
        // Codes of Zaltanix.Server.Engine.ECallServerError, which the server stand-in also compiles.
        private const int SpinNotEnoughResources = 704;
        private const int QuestsNotComplete = 1101;
        private const int QuestsAlreadyClaimed = 1103;
        private const int InBoxMessageNotFound = 1201;
        private const int SaleNotFound = 1302;
        private const int FriendsNotFriends = 1506;

        /// <summary>
        /// Each row gives a scene, the exact number of integration tests it must report, and the
        /// SKUs to mark paid beforehand. The params array is empty for most rows, so nothing is
        /// paid. Repeated SKUs are passed to SetPaid once per occurrence.
        /// </summary>
        [Theory]
        [InlineData("TestQuests", 1)]
        [InlineData("TestSeasons", 1)]
        [InlineData("TestSales", 2, "zaltanix.sale_pack_1", "zaltanix.sale_pack_1", "zaltanix.sale_pack_1", "zaltanix.sale_pack_2")]
        [InlineData("TestInBox", 1)]
        [InlineData("TestGacha", 1)]
        [InlineData("TestBundles", 2)]
        public void IntegrationTestsPassInTheirSceneAgainstTheServer(string scene, int tests, params string[] paid)
        {
            // The sandbox lives only for the using block, so its disposal bounds the server state
            // this test sees.
            using (new ServerSandbox(sampleGame: true))
            {
                // The player pays in the store what the scene's tests buy: the sales' in-apps.
                foreach (string sku in paid)
                {
                    Billing.Store.SetPaid(sku);
                }
                var results = IntegrationTestRunner.Run(scene);

                // The count is checked as well as the outcome, so a scene that gains or loses a
                // test fails here even when every result passed. Each failing result's ToString
                // becomes the assertion message.
                Assert.Equal(tests, results.Count);
                Assert.All(results, r => Assert.True(r.Passed, r.ToString()));
            }
        }

        [Fact]
        public void AfterLoginTheBootReportsTheQuestsSalesInboxAndSeasons()
        {
            using (new ServerSandbox())
            {
                var log = new List<string>();
                Application.LogCallback record = (message, trace, type) => log.Add(message);
                // The handler is attached just before Boot and detached right after, so only
                // messages logged during boot are collected. The first three checks match whole
                // lines, so any change to those log formats breaks them; seasons are checked by
                // prefix only.
                Application.logMessageReceived += record;
                Boot();
                Application.logMessageReceived -= record;

                Assert.Contains("#quests# 4 quests in 3 groups", log);
                Assert.Contains("#sales# 2 sales: TEST_SALE_1, TEST_SALE_2", log);
                Assert.Contains("#inbox# 1 messages", log);
                Assert.Contains(log, line => line.StartsWith("#seasons# "));
            }
        }

        [Fact]
        public void AClaimedQuestGivesItsRewardOnceAndItsGroupTakesTheNext()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer container = Boot();
                var quests = container.Resolve<QuestsSystem>();
                QuestGroup group = container.Resolve<IWarehouse<QuestGroup>>().Find("DAILY_REWARDS");
                // Single throws unless DAILY_REWARDS holds exactly one quest at boot.
                Quest quest = group.Quests.Values.Single();
                PlayerData player = sandbox.Server.State.Players.Values.Single();
                bool claimed = false;

                // No error callback is passed, so a server failure would surface only as the
                // RunUntil below timing out.
                quests.Claim(group, quest, call => claimed = true, null);

                // These three checks run before the loop is pumped. The client has already marked
                // the quest unavailable, dropped it from its warehouse and credited the gold
                // before the server replies.
                Assert.False(quests.IsQuestAvailable(group, quest));
                Assert.Null(container.Resolve<IWarehouse<Quest>>().Find(quest.Id));
                Assert.Equal(400, container.Resolve<UserController>().GetResourceAmount("gold"));
                Assert.True(Loop.RunUntil(() => claimed, 10f));
                // After the reply, the server's PlayerData holds the same 400 gold, and the
                // group's quest list now holds a single new quest built from the DAILY_GEMS
                // template. The client's warehouse knows that new quest too.
                Assert.Equal(400, player.Held("gold"));
                List<string> next = player.questsGroups[group.Id].quests;
                Assert.Equal(new[] { "DAILY_GEMS" }, next.Select(id => player.quests[id].template_id));
                Assert.NotNull(container.Resolve<IWarehouse<Quest>>().Find(next[0]));
                // Raw posts through Claim reach the server's own checks without QuestsSystem. A
                // second claim of the same quest is refused as already claimed, and an unfinished
                // DAILY_QUESTS quest is refused as not complete.
                Assert.Equal(QuestsAlreadyClaimed, Claim(sandbox, container, group.Id, quest.Id));
                Assert.Equal(QuestsNotComplete, Claim(sandbox, container, "DAILY_QUESTS", player.questsGroups["DAILY_QUESTS"].quests[0]));
            }
        }

        /// <summary>
        /// The progress shown of a LOCAL goal, and its completion, count what was gained since
        /// the quest started; a quest resolved at the server is completed only by its flag.
        /// </summary>
        [Fact]
        public void ALocalGoalShowsWhatWasGainedSinceTheQuestStarted()
        {
            using (new ServerSandbox())
            {
                DiContainer container = Boot();
                var quests = container.Resolve<QuestsSystem>();
                var template = new QuestStaticModel
                {
                    id = "KILL_3", goal_check = new[] { "CHECK_STATISTIC" }, goal_context = new[] { "LOCAL" },
                    goal_parameter = new[] { "KILLS" }, goal_value = new[] { 3 }
                };
                // goal_start_amount records the statistic when the quest began. LOCAL progress is
                // the current value minus that start: after KILLS reaches 6, that is 6 − 4 = 2
                // against a goal of 3.
                var quest = new Quest(template, new QuestDynamicModel { id = "KILL_3-1", goal_start_amount = new[] { 4 } });
                // This quest shares quest.Data and so its start amount of 4, but its goal is 7. At
                // KILLS = 7 it has only 3 of 7, so it stays incomplete.
                var harder = new Quest(new QuestStaticModel
                {
                    goal_check = template.goal_check, goal_context = template.goal_context, goal_parameter = template.goal_parameter, goal_value = new[] { 7 }
                }, quest.Data);
                // The server-resolved quest has no goals at all, and its completion follows
                // is_completed alone.
                var serverQuest = new Quest(new QuestStaticModel { resolved_at_server = true }, new QuestDynamicModel());
                container.Resolve<Zaltanix.Frameworks.Statistics.StatisticsSystem>().AddProgress("KILLS", 6);

                // The same start amount gives 2 in the LOCAL context and the raw 6 in GLOBAL,
                // where the start is ignored.
                Assert.Equal(2, quests.GetCurrentProgress("CHECK_STATISTIC", Quest.EContext.LOCAL, "KILLS", 4));
                Assert.Equal(6, quests.GetCurrentProgress("CHECK_STATISTIC", Quest.EContext.GLOBAL, "KILLS", 4));
                Assert.False(quests.CheckQuestCompletion(quest));
                // One more kill brings KILLS to 7, which is 7 − 4 = 3, meeting the goal of 3.
                container.Resolve<Zaltanix.Frameworks.Statistics.StatisticsSystem>().AddProgress("KILLS", 1);
                Assert.True(quests.CheckQuestCompletion(quest));
                Assert.False(quests.CheckQuestCompletion(harder));
                Assert.False(quests.CheckQuestCompletion(serverQuest));
                serverQuest.Data.is_completed = true;
                Assert.True(quests.CheckQuestCompletion(serverQuest));
            }
        }

        [Fact]
        public void ASeasonsRewardIsTheFirstOfItsRewardsThatThePlayersRankingEarns()
        {
            // No Boot runs here, so the loop is reset by hand and the container holds only what
            // SeasonSystem and the ranking controller need.
            PlayerLoop.Reset();
            var container = new DiContainer();
            container.Bind<zaltanix.json.IJsonSystem>().To<zaltanix.json.JsonSystem>().AsSingle();
            container.Bind<RankingSettings>().FromInstance(ScriptableObject.CreateInstance<RankingSettings>());
            container.Bind<zaltanix.coreserver.calls.CallFactory>().AsSingle();
            container.Bind<IRankingController>().To<Zaltanix.Game.RankingController>().AsSingle();
            container.Bind<zaltanix.coreserver.controllers.ServerTimeController>().AsSingle();
            container.BindAllInterfacesAndSelf<Zaltanix.Assets.Game.Scripts.Warehouses.SeasonRewardsWarehouse>().To<Zaltanix.Assets.Game.Scripts.Warehouses.SeasonRewardsWarehouse>().AsSingle();
            container.BindAllInterfacesAndSelf<Zaltanix.Game.Scripts.Warehouses.SeasonsWarehouse>().To<Zaltanix.Game.Scripts.Warehouses.SeasonsWarehouse>().AsSingle();
            container.Bind<SeasonSystem>().AsSingle();
            // PopulateObject fills the controller's GLOBAL ranking directly from JSON, with no
            // server call.
            Newtonsoft.Json.JsonConvert.PopulateObject("{ rankings: { GLOBAL: { ranking: ["
                + "{ id_user: '1', ranking_score: 900 }, { id_user: '2', ranking_score: 50 }, { id_user: '3', ranking_score: 120 },"
                + "{ id_user: '4', ranking_score: 80 }, { id_user: '5', ranking_score: 10 } ] } } }", container.Resolve<IRankingController>());
            var rewards = container.Resolve<IWarehouse<ISeasonReward>>();
            // The season lists its rewards in this order and SelectReward answers the first one
            // the player earns. User 1 holds position 1 and gets TOP_1. User 3 is excluded from
            // TOP_1 by position, and its score of 120 lies in 100–200, so it gets ELO_100 before
            // HALF is tried. User 2 scores 50 yet gets HALF, which holds if positions follow the
            // array order: second of five is within the top half. Users 4 and 5 earn none.
            foreach (var data in new[]
            {
                new SeasonRewardStaticModel { id = "TOP_1", position = 1 },
                new SeasonRewardStaticModel { id = "ELO_100", min_elo = 100, max_elo = 200 },
                new SeasonRewardStaticModel { id = "HALF", percentage = 50 }
            })
            {
                var reward = new SeasonReward();
                reward.AssociateWith(data);
                rewards.Register(data.id, reward);
            }
            var season = new Season();
            season.AssociateWith(new SeasonStaticModel { id = "WEEK", period = ESeasonPeriod.WEEKLY, rankings = new[] { "GLOBAL", "" }, rewards = new[] { "TOP_1", "ELO_100", "HALF" } });
            var seasons = container.Resolve<IWarehouse<ISeason>>();
            seasons.Register(season.Id, season);
            // Rewards and the season must both be registered before this call links the season's
            // reward ids to reward objects.
            seasons.ResolveAllReferences();
            var system = container.Resolve<SeasonSystem>();

            Assert.Equal("TOP_1", system.SelectReward("1", "GLOBAL", "WEEK").Id);
            Assert.Equal("HALF", system.SelectReward("2", "GLOBAL", "WEEK").Id);
            Assert.Equal("ELO_100", system.SelectReward("3", "GLOBAL", "WEEK").Id);
            Assert.Null(system.SelectReward("4", "GLOBAL", "WEEK"));
            Assert.Null(system.SelectReward("5", "GLOBAL", "WEEK"));
            // SelectRewards yields one reward although the season names two ranking ids, the
            // second of them empty.
            Assert.Equal(new[] { "TOP_1" }, system.SelectRewards("1", "WEEK").Select(r => r.Id));
            Assert.Same(season, system.GetFirstNotFinishedSeason());
            Assert.True(system.HasStarted("WEEK"));
            // A weekly season that has started has between 1 and 604800 seconds (7 × 24 × 3600)
            // left.
            Assert.InRange(system.CalculateSecondsRemaining("WEEK"), 1, 7 * 24 * 3600);
        }

        [Fact]
        public void ARankingIsRefreshedFromTheServerAndExpiresAfterItsDuration()
        {
            using (new ServerSandbox())
            {
                DiContainer container = Boot();
                var rankings = container.Resolve<IRankingController>();
                bool refreshed = false;

                // A ranking never fetched counts as expired.
                Assert.True(rankings.IsRankingExpired("GLOBAL"));
                rankings.RefreshRanking("GLOBAL", () => refreshed = true, null);
                Assert.True(Loop.RunUntil(() => refreshed, 10f));

                Assert.False(rankings.IsRankingExpired("GLOBAL"));
                // The booted user appears at index 0 of the ranking fetched from the server.
                Assert.Equal(container.Resolve<UserModel>().id_user, rankings.GetRanking("GLOBAL").GetRankingItem(0).id_user);
                // Setting the expiration duration to 0 makes the fresh ranking expired at once, so
                // expiry is judged against the settings each time it is asked.
                Inspector.Set(container.Resolve<RankingSettings>(), "_expirationDuration", 0f);
                Assert.True(rankings.IsRankingExpired("GLOBAL"));
            }
        }

        [Fact]
        public void AnUnpaidPurchaseGivesNothingAndAPaidOneGivesItsInApp()
        {
            using (var sandbox = new ServerSandbox(sampleGame: true))
            {
                DiContainer container = ServerSandbox.BootSampleGame();
                var inApps = container.Resolve<InAppSystem>();
                InAppStaticModel gems = container.Resolve<IGameStaticModel>().GetInApp("GEMS_PACK_1");
                PlayerData player = sandbox.Server.State.Players.Values.Single();
                var ended = new List<CallInApp>();

                // With nothing paid in the store, the purchase ends before any pumping. It reports
                // result −1 and leaves LastPurchaseResult as CANCELED.
                inApps.Purchase(gems, "Shop", new OnPurchaseEnds(ended.Add));
                Assert.Equal(-1, ended.Single().result);
                Assert.Equal(PURCHASE_RESULT.CANCELED, inApps.LastPurchaseResult);

                Billing.Store.SetPaid(gems.sku);
                // Once the SKU is paid, the purchase needs the loop pumped to finish. It reports
                // result 1 and credits gems on the server and the client alike.
                inApps.Purchase(gems, "Shop", new OnPurchaseEnds(ended.Add));
                Assert.True(Loop.RunUntil(() => ended.Count == 2, 10f));

                Assert.Equal(1, ended[1].result);
                Assert.Equal(PURCHASE_RESULT.SUCCESS, inApps.LastPurchaseResult);
                Assert.Equal(150, player.Held("gems"));
                Assert.Equal(150, container.Resolve<UserController>().GetResourceAmount("gems"));
            }
        }

        /// <summary>
        /// The lobby's sale, bought with its popup's buy button: unpaid in the store it gives
        /// nothing; paid, its pack, whose prizes the gacha menu shows. Over, it is not sold.
        /// </summary>
        [Fact]
        public void ASaleIsPaidInTheStoreAndGivesItsPackWhileItLasts()
        {
            using (var sandbox = new ServerSandbox())
            {
                Boot();
                DiContainer lobby = LobbyScene.Enter().Container;
                var menus = lobby.Resolve<MenuProvider>();
                var user = lobby.Resolve<UserController>();
                PlayerData player = sandbox.Server.State.Players.Values.Single();
                int gold = player.Held("gold");
                int gems = player.Held("gems");
                Scenes.ShowLobby();
                // The sale popup is opened by pressing the lobby banner's OpenSale handler, the
                // same path as a tap.
                BattleScene.Press(Object.FindObjectOfType<zaltanix.killshow.GalleryBannerWidget>(), "OpenSale");
                var popup = menus.GetMenuNow<zaltanix.killshow.SalesPopup>("SalesPopup");
                Assert.True(Loop.RunUntil(() => popup.isVisible, 5f));
                // The store has no price for it: the price in the data shows.
                Assert.Equal("$ 10", popup.priceLabel.text);

                // The store refuses the unpaid sale, so no wait popup stays up and neither side's
                // gold or gems change.
                BattleScene.Press(popup, "OnBuySaleClick");

                Assert.False(menus.GetMenuNow<zaltanix.killshow.WaitPopup>("WaitPopup").isVisible);
                Assert.Equal(new[] { gold, gems }, new[] { player.Held("gold"), player.Held("gems") });
                Assert.Equal(new[] { gold, gems }, new[] { user.GetResourceAmount("gold"), user.GetResourceAmount("gems") });

                Billing.Store.SetPaid("zaltanix.sale_pack_1");
                BattleScene.Press(popup, "OnBuySaleClick");
                var gacha = menus.GetMenuNow<zaltanix.killshow.OpenGachaMenu>("OpenGachaMenu");
                // The wait ends only when the second prize widget has its prize and the close
                // button is active, so the labels are read after the whole reveal. Read against
                // the totals below, the first widget shows the gems and the second the gold.
                Assert.True(Loop.RunUntil(() => gacha.resourcePrizeWidgets[1].prize != null && gacha.closeButton.gameObject.activeSelf, 5f));

                Assert.Equal(new[] { "+250", "+2000" }, gacha.resourcePrizeWidgets.Take(2).Select(w => w.quantityLabel.text));
                Assert.Equal(new[] { gold + 2000, gems + 250 }, new[] { player.Held("gold"), player.Held("gems") });
                Assert.Equal(new[] { gold + 2000, gems + 250 }, new[] { user.GetResourceAmount("gold"), user.GetResourceAmount("gems") });
                bool failed = false;
                // Ending TEST_SALE_2 on the server while its SKU is paid in the store makes the
                // purchase fail through the error action. Gold stays at its earlier total.
                player.sales["TEST_SALE_2"].end_time = (int)Request.Now;
                Billing.Store.SetPaid("zaltanix.sale_pack_2");
                lobby.Resolve<ISalesSystem>().Purchase("TEST_SALE_2", null, () => failed = true);
                Assert.True(Loop.RunUntil(() => failed, 10f));
                Assert.Equal(gold + 2000, player.Held("gold"));
            }
        }

        [Fact]
        public void AnInboxMessageGivesItsLootOnce()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer container = Boot();
                var inbox = container.Resolve<CoreInBoxSystem>();
                var errors = new List<int>();
                bool claimed = false;

                // The first claim succeeds. A second claim of the same message then gets
                // InBoxMessageNotFound, because claiming removes the message and leaves the inbox
                // empty.
                inbox.Claim("WELCOME", call => claimed = true, null);
                Assert.True(Loop.RunUntil(() => claimed, 10f));
                inbox.Claim("WELCOME", null, call => errors.Add(call.errorCode));
                Assert.True(Loop.RunUntil(() => errors.Count == 1, 10f));

                Assert.Equal(0, inbox.GetMessageCount());
                Assert.Equal(500, container.Resolve<UserController>().GetResourceAmount("gold"));
                Assert.Equal(InBoxMessageNotFound, errors.Single());
            }
        }

        [Fact]
        public void ASpinCostsWhatItsWheelAsksAndGivesOneOfItsPrizes()
        {
            using (var sandbox = new ServerSandbox(sampleGame: true))
            {
                DiContainer container = ServerSandbox.BootSampleGame();
                var spins = container.Resolve<GachaSpinSystem>();
                PlayerData player = sandbox.Server.State.Players.Values.Single();
                zaltanix.coreserver.calls.gachas.GachaPrizesModel[] prizes = null;
                var errors = new List<int>();

                spins.LaunchSpin("DAILY_SPIN", won => prizes = won, null);
                Assert.True(Loop.RunUntil(() => prizes != null, 10f));
                // The server's gems are set to 4 directly, behind the client's back, so the next
                // spin is refused as too poor. The server keeps 4.
                player.Player().resources["gems"] = 4;
                spins.LaunchSpin("DAILY_SPIN", null, errors.Add);
                Assert.True(Loop.RunUntil(() => errors.Count == 1, 10f));

                var prize = prizes.Single();
                Assert.Contains(prize.json, new[] { "gold", "wood", "gems" });
                // The client still counts 45 gems after the first spin, plus the prize's value
                // when that prize is gems. It never sees the server-side edit.
                Assert.Equal(45 + (prize.json == "gems" ? prize.value : 0), container.Resolve<UserController>().GetResourceAmount("gems"));
                Assert.Equal(SpinNotEnoughResources, errors.Single());
                Assert.Equal(4, player.Held("gems"));
            }
        }

        [Fact]
        public void AFriendRequestWaitsUntilAcceptedAndOnlyFriendsCanBeRemoved()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer container = Boot();
                var friends = container.Resolve<FriendsSystem>();
                // A second account is registered with a raw post, and its nick is set on the
                // server so it can be invited by name.
                var other = sandbox.Post("User/Register", new NameValueCollection { { "device", "other" } });
                string otherNick = sandbox.Server.State.Accounts[(string)other["player"]["id_user"]].Nick = "Other#" + other["player"]["id_user"];
                var errors = new List<int>();
                int done = 0;

                // The nick is sent upper-cased. The invitation still succeeds and is stored under
                // the nick as set, so the lookup ignores case.
                friends.InviteFriend(otherNick.ToUpper(), () => done++, errors.Add);
                Assert.True(Loop.RunUntil(() => done == 1, 10f));
                Assert.True(container.Resolve<IGameDynamicModel>("localplayer").GetFriends().invited.ContainsKey(otherNick));
                // The other player asks back, which makes the two friends.
                var askedBack = sandbox.Post("Friends/Invite", new NameValueCollection { { "session", (string)other["session"] }, { "nick", "guest" } });
                friends.RefreshFriends(() => done++, null);
                Assert.True(Loop.RunUntil(() => done == 2, 10f));
                Assert.True(container.Resolve<IGameDynamicModel>("localplayer").GetFriends().friends.ContainsKey(otherNick));
                // The same nick is passed twice. The first deletion removes the friend and the
                // second fails with FriendsNotFriends, giving exactly one error, and the booted
                // player's friend list ends empty.
                friends.DeleteFriends(new[] { otherNick, otherNick }, null, errors.Add);
                Assert.True(Loop.RunUntil(() => errors.Count == 1, 10f));

                Assert.Equal(1, (int)askedBack["result"]);
                Assert.Equal(FriendsNotFriends, errors.Single());
                Assert.Empty(sandbox.Server.State.Players.Values.First().FriendIds);
            }
        }

        [Fact]
        public void ABundleOfAnotherCrcGoesToTheErrorActionAndNothingChainedRuns()
        {
            // This test uses no server, so the loop is reset here and again at the end to leave no
            // pending tasks for later tests.
            PlayerLoop.Reset();
            object error = null;
            bool loaded = false;
            var config = new RepositoryConfig
            {
                bundleName = "demobundle-editor",
                monoB = new GameObject("Loader").AddComponent<Loader>(),
                url = "file:///" + Application.dataPath + "/Bundles/Build/Editor/demobundle-editor",
                crc = 1,
                taskOnError = e => error = e
            };

            // The crc of 1 does not match the built bundle. The repository task reports to
            // taskOnError, and the task chained with Then never runs.
            new BundleRepository(config).InitializeRepositoryTask().Then(() => loaded = true).Run();

            Assert.True(Loop.RunUntil(() => error != null, 5f));
            Assert.False(loaded);
            PlayerLoop.Reset();
        }

        /// <summary>
        /// An empty component that gives the repository config the MonoBehaviour it requires.
        /// </summary>
        private class Loader : MonoBehaviour
        {
        }

        private static int Claim(ServerSandbox sandbox, DiContainer container, string group, string quest)
        {
            // The server is called directly with the booted client's session, bypassing
            // QuestsSystem, and only the reply's errorCode is returned.
            var reply = sandbox.Post("Quests/Claim", new NameValueCollection
            {
                { "session", container.Resolve<CoreServerSettings>().session },
                { "questGroup", group },
                { "questId", quest }
            });
            return (int)reply["errorCode"];
        }

        /// <summary>
        /// Boots the start against the sandbox's server and answers the game scene's container.
        /// </summary>
        private static DiContainer Boot()
        {
            // Resetting the loop first drops tasks left by earlier tests. The wait allows boot up
            // to 10 seconds, and Single throws unless exactly one SceneContext exists afterwards.
            PlayerLoop.Reset();
            ITaskManager boot = Scenes.Boot();
            Assert.True(Loop.RunUntil(() => boot.bootCompleted, 10f));
            return Object.FindObjectsOfType<SceneContext>().Single().Container;
        }
    }
}
