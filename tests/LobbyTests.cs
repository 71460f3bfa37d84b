/*
 * Plays the lobby against a sandboxed server. Each test boots the client through the Lobby helper,
 * seeds the server's single player and enters the lobby's scene, then sends the lobby's calls
 * directly or presses its buttons. The Send and Chest helpers turn reply callbacks into a value:
 * null for success, the error code otherwise, with -1 meaning no reply yet while the loop runs.
 * Results are checked both in the server's player data and in the client's local model. In the UI
 * flows, a Thrown collector makes any exception logged along the way fail the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Zaltanix.GameServer;
using Zaltanix.Host;
using zaltanix.chests;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using zaltanix.inapp;
using zaltanix.killshow;
using Zenject;
using zaltanix.ui;
using Object = UnityEngine.Object;
using GameDynamicModel = zaltanix.killshow.GameDynamicModel;

namespace Zaltanix.Tests
{
    /// <summary>
    /// What the lobby's buttons do (level a card or a character up, equip a loadout, open a box,
    /// buy in the shop, a flash sale or a character) through the calls and systems they use, in the
    /// lobby's scene against a server stand-in; the boxes' reminders scheduled when the game goes
    /// to the background.
    /// </summary>
    public class LobbyTests
    {
        /// <summary>
        /// Server error codes are compared as plain numbers against the codes carried by the
        /// replies.
        /// </summary>
        private const int ItemsNoQuantity = 304;
        private const int BadParameters = 11;
        private const int IncrementalSalePurchaseLimitReached = 1403;

        [Fact]
        public void ACardLevelsUpForItsFragmentsAndGoldAndGivesExperienceButNotWithoutFragments()
        {
            using (var sandbox = new ServerSandbox())
            {
                // The card starts with no level set and 15 of its fragments on hand.
                DiContainer lobby = Lobby(sandbox, data =>
                {
                    data.cards["card_1"] = new PlayerData.Card { id = "card_1", templateId = "explosive_grenade" };
                    data.items["frags"] = new PlayerData.Item { id = "frags", templateId = "frag_explosive_grenade", quantity = 15 };
                });
                PlayerData server = sandbox.Server.State.Players.Values.Single();
                // Read after the seed, so the gold check measures the level-up alone.
                int gold = server.Held("gold");

                Assert.Null(Send(lobby.Resolve<CallCardLevelUp>(), c => c.cardId = "card_1"));

                // Worked: 15 fragments down to 5 means the first level took 10 fragments and 50
                // gold, and it gave the main character 5 experience.
                Assert.Equal(1, server.cards["card_1"].level);
                Assert.Equal(5, server.ItemQuantity("frag_explosive_grenade"));
                Assert.Equal(gold - 50, server.Held("gold"));
                Assert.Equal(5, server.characters[server.main_player_id].xp);
                // The client model bound under the "localplayer" id must show the same level and
                // gold as the server.
                GameDynamicModel client = lobby.Resolve<GameDynamicModel>("localplayer");
                Assert.Equal(1, client.cards["card_1"].level);
                Assert.Equal(gold - 50, client.players.Values.Single().resources["gold"]);

                // The 5 fragments left are fewer than the 10 a level takes, so the server refuses
                // and changes nothing.
                Assert.Equal(ItemsNoQuantity, Send(lobby.Resolve<CallCardLevelUp>(), c => c.cardId = "card_1"));
                Assert.Equal(1, server.cards["card_1"].level);
                Assert.Equal(5, server.ItemQuantity("frag_explosive_grenade"));
            }
        }

        [Fact]
        public void ACharacterLevelsUpForItsFragmentsAndGold()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer lobby = Lobby(sandbox, data =>
                {
                    data.characters["blaze"] = new PlayerData.Character { id = "blaze", templateId = "blaze" };
                    data.items["frags"] = new PlayerData.Item { id = "frags", templateId = "frag_blaze", quantity = 25 };
                    // This is the 100 gold that the check below expects the level to take.
                    data.Give("gold", 100);
                });
                PlayerData server = sandbox.Server.State.Players.Values.Single();
                int gold = server.Held("gold");

                Assert.Null(Send(lobby.Resolve<CallCharacterLevelUp>(), c => c.characterId = "blaze"));

                Assert.Equal(1, server.characters["blaze"].level);
                // Fragments go from 25 down to 5, so this level takes 20.
                Assert.Equal(5, server.ItemQuantity("frag_blaze"));
                Assert.Equal(gold - 100, server.Held("gold"));
                Assert.Equal(1, lobby.Resolve<GameDynamicModel>("localplayer").characters["blaze"].level);
            }
        }

        [Fact]
        public void ALoadoutTakesOnlyCardsThePlayerOwns()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer lobby = Lobby(sandbox, data =>
                {
                    data.characters["blaze"] = new PlayerData.Character { id = "blaze", templateId = "blaze" };
                    data.cards["card_1"] = new PlayerData.Card { id = "card_1", templateId = "heal_small" };
                });
                PlayerData server = sandbox.Server.State.Players.Values.Single();

                // The null slot is not kept: the server stores only the owned card.
                Assert.Null(Send(lobby.Resolve<CallUpdateArsenal>(), c =>
                {
                    c.characterId = "blaze";
                    c.arsenalCardIds = new List<string> { "card_1", null };
                }));
                Assert.Equal(new[] { "card_1" }, server.characters["blaze"].arsenal);
                Assert.Equal(new[] { "card_1" }, lobby.Resolve<GameDynamicModel>("localplayer").characters["blaze"].arsenal);

                // The player doesn't own card_2, so the loadout is refused and the earlier one is
                // kept.
                Assert.Equal(BadParameters, Send(lobby.Resolve<CallUpdateArsenal>(), c =>
                {
                    c.characterId = "blaze";
                    c.arsenalCardIds = new List<string> { "card_2" };
                }));
                Assert.Equal(new[] { "card_1" }, server.characters["blaze"].arsenal);
            }
        }

        [Fact]
        public void TheLobbysScreensReadThePlayersDataThatTheLoginBrought()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer lobby = Lobby(sandbox, data => { });

                // With an empty seed, these values come only from what the login brought.
                Assert.Equal(new[] { "MAIN_PLAYER", "blaze" }, lobby.Resolve<zaltanix.killshow.CharacterWarehouse>().Select((CharacterModel c) => c.Id));
                Assert.Equal(3, lobby.Resolve<CardWarehouse>().Count());
                Assert.Equal("WOODEN_CHEST", lobby.Resolve<ChestWarehouse>().Single().data.templateId);
                Assert.Equal(2, lobby.Resolve<Zaltanix.Frameworks.Quests.Warehouses.QuestsGroupsWarehouse>().Find("DAILY_QUESTS").Quests.Count);
                Assert.NotNull(lobby.Resolve<Zaltanix.Core.Game.Base.System.SeasonSystem>().GetFirstNotFinishedSeason());
            }
        }

        [Fact]
        public void ABoxOpensOneAtATimeAndAtOnceForGemsGivingItsPrizes()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer lobby = Lobby(sandbox, data =>
                {
                    // Two boxes of the same kind, so the second can show that only one opens at a
                    // time.
                    data.playerChests["box_1"] = new PlayerData.Chest { id = "box_1", templateId = "WOODEN_CHEST", arena = "ARENA_1" };
                    data.playerChests["box_2"] = new PlayerData.Chest { id = "box_2", templateId = "WOODEN_CHEST", arena = "ARENA_1" };
                    data.Give("gems", 100);
                });
                PlayerData server = sandbox.Server.State.Players.Values.Single();
                IGameDynamicModel client = lobby.Resolve<IGameDynamicModel>("localplayer");
                // The seed wrote only the server's data, so each seeded box is also set on the
                // client model under the same id.
                foreach (string id in server.playerChests.Keys)
                {
                    client.SetPlayerChest(id, new ChestDynamicModel { id = id, templateId = "WOODEN_CHEST", arena = "ARENA_1" });
                }
                var chests = lobby.Resolve<ChestSystem>();
                int gold = server.Held("gold");
                int gems = server.Held("gems");

                Assert.Null(Chest(done => chests.StartOpen("box_1", () => done(null), code => done(code))));
                Assert.True(client.GetPlayerChest("box_1").isOpening);
                TimeSpan left;
                // The instant price can shift by one between reads, hence the range of 60 to 61
                // gems.
                Assert.InRange(chests.GetOpenInstantlyPriceQuantity(client.GetPlayerChest("box_1"), out left), 60, 61);
                // While box_1 is opening, box_2 can't start, and box_1 can't be finished the
                // normal way before its time.
                Assert.Equal(ErrorCodesChestsInvalidState, Chest(done => chests.StartOpen("box_2", () => done(null), code => done(code))));
                Assert.Equal(ErrorCodesChestsInvalidState, Chest(done => chests.FinishOpen("box_1", "0", p => done(null), code => done(code))));

                GachaPrizesModel[] prizes = null;
                // Paying gems finishes the box at once, and the prizes come to the success
                // callback.
                Assert.Null(Chest(done => chests.FinishOpenInstantly("box_1", "0", p => { prizes = p; done(null); }, code => done(code))));

                // Gems fall by the same 60 or 61 that the price showed.
                Assert.InRange(server.Held("gems"), gems - 61, gems - 60);
                Assert.False(server.playerChests.ContainsKey("box_1"));
                Assert.Null(client.GetPlayerChest("box_1"));
                // One prize is gold, between 20 and 40, and the other has value 5. The server's
                // gold and the user controller's gold both rise by the gold prize.
                GachaPrizesModel goldPrize = prizes.Single(p => p.json == "gold");
                Assert.InRange(goldPrize.value, 20, 40);
                Assert.Equal(gold + goldPrize.value, server.Held("gold"));
                Assert.Equal(5, prizes.Single(p => p.json != "gold").value);
                Assert.Equal(gold + goldPrize.value, lobby.Resolve<zaltanix.corebase.user.UserController>().GetResourceAmount("gold"));
            }
        }

        [Fact]
        public void AFreeBoxOpensWhenItsTimeHasComeAndStaysForItsNextOpening()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer lobby = Lobby(sandbox, data => { });
                var chests = lobby.Resolve<ChestSystem>();
                // The free box that the client model holds for the wooden chest template.
                ChestDynamicModel free = lobby.Resolve<GameDynamicModel>("localplayer").GetFreeChest("WOODEN_CHEST");
                int now = lobby.Resolve<zaltanix.coreserver.controllers.ServerTimeController>().GetServerTimestamp();

                Assert.Null(Chest(done => chests.FinishOpenFree(free.id, p => done(null), code => done(code))));
                // Opening it starts the next wait: finish_time moves about an hour past the
                // server's time, with 10 seconds of slack for the calls.
                Assert.InRange(free.finish_time, now + 3600, now + 3610);
                // The same data object stays registered in the warehouse, so the free box isn't
                // replaced by a new one.
                Assert.Same(free, lobby.Resolve<ChestWarehouse>().Find(free.id).data);
                // Its new time hasn't come, so a second free opening is refused.
                Assert.Equal(ErrorCodesChestsInvalidState, Chest(done => chests.FinishOpenFree(free.id, p => done(null), code => done(code))));
            }
        }

        [Fact]
        public void AShopOfferIsBoughtWithItsPriceAndGivesItsResource()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer lobby = Lobby(sandbox, data => { });
                PlayerData server = sandbox.Server.State.Players.Values.Single();
                int gems = server.Held("gems");
                int gold = server.Held("gold");
                var menus = lobby.Resolve<MenuProvider>();
                // Created before any pressing, so each exception logged during the shop flow is
                // kept.
                var thrown = new Thrown();
                Scenes.ShowLobby();
                BattleScene.Press(menus.GetMenuNow<SideWidgetBar>("SideWidgetBar"), "OnShopButtonClick");
                var shopMenu = menus.GetMenuNow<ShopMenu>("ShopMenu");
                // The gem pack, an in-app the store has no price for, shows the price in the data.
                BattleScene.Press(shopMenu.shopCategoryButtons[2], "OnButtonClick");
                // Only one widget in this category carries an in-app model; Single fails if there
                // are none or several.
                Assert.Equal("$ 5", shopMenu.GetComponentsInChildren<ShopItemWidget>().Single(w => w.inAppModel != null).buyInAppButton.label.text);

                // The wood pack, pressed: its popup shows what it gives for what, and its buy pays.
                BattleScene.Press(shopMenu.shopCategoryButtons[1], "OnButtonClick");
                BattleScene.Press(shopMenu.GetComponentsInChildren<ShopItemWidget>().Single(w => w.inGameModel != null && w.inGameModel.id == "WOOD_PACK_1"), "OnBuyButtonClick");
                // Gives the popup time to open; the condition is never true.
                Loop.RunUntil(() => false, 0.2f);
                var info = menus.GetMenuNow<IngameShopInfoPopup>("IngameShopInfoPopup");
                // The popup's labels show what the pack gives (100) and what it costs (10),
                // matching the gold and gems checked after buying.
                Assert.Equal("100", info.boxNameLabel.text);
                Assert.Equal("10", info.openNowButton.label.text);
                BattleScene.Press(info, "OnBuyClick");
                Assert.True(Loop.RunUntil(() => server.Held("gold") == gold + 100, 5f));
                Assert.Equal(gems - 10, server.Held("gems"));
                // The client's gold can update after the server's, so it is polled as well.
                Assert.True(Loop.RunUntil(() => lobby.Resolve<zaltanix.corebase.user.UserController>().GetResourceAmount("gold") == gold + 100, 5f));

                // The chest offer, pressed in the shop's screen: its popup's buy opens the chest.
                ShopItemWidget chestOffer = shopMenu.GetComponentsInChildren<ShopItemWidget>().Single(w => w.inGameModel != null && w.inGameModel.chest_id != null);
                BattleScene.Press(chestOffer, "OnBuyButtonClick");
                Loop.RunUntil(() => false, 0.2f);
                BattleScene.Press(menus.GetMenuNow<BoxShopInfoPopup>("BoxShopInfoPopup"), "OnBuyClick");
                Assert.True(Loop.RunUntil(() => menus.GetMenuNow<OpenGachaMenu>("OpenGachaMenu").isVisible, 5f));
                // The chest offer cost 30 gems on top of the wood pack's 10.
                Assert.Equal(gems - 10 - 30, server.Held("gems"));
                // Its prizes: a card's fragments, in the player's items.
                string fragment = server.items.Values.Single().templateId;
                // The client's item warehouse is read from the project-wide container.
                var items = ProjectContext.Instance.Container.Resolve<GameDynamicModel>("localplayer").itemWarehouse;
                Assert.True(Loop.RunUntil(() => items.Any(item => item.TemplateId == fragment), 5f));
                // Disposing stops the recording before the list is checked.
                thrown.Dispose();
                Assert.Empty(thrown);
            }
        }

        /// <summary>
        /// A player with the day's three wins claims a loot box from the victory box, then sees the
        /// gacha menu's open button once the free box's prizes show; pressed, it spends the box
        /// and shows the prizes of the arena's chest.
        /// </summary>
        [Fact]
        public void AHeldLootBoxOpensInTheGachaMenu()
        {
            using (var sandbox = new ServerSandbox())
            {
                // The seed runs only after the boot, so this first Lobby just writes three wins to
                // the server. After the loop is reset, the second Lobby boots again and its login
                // carries the wins.
                Lobby(sandbox, data => data.Count("PVP_WIN", 3));
                PlayerLoop.Reset();
                DiContainer lobby = Lobby(sandbox, data => { });
                PlayerData server = sandbox.Server.State.Players.Values.Single();
                var menus = lobby.Resolve<MenuProvider>();
                var thrown = new Thrown();
                Scenes.ShowLobby();
                // Lets the lobby's widgets fill before they are read.
                Loop.RunUntil(() => false, 0.2f);
                int gold = server.Held("gold");
                // The day's third win: the victory box, pressed, claims its quest's gold and box.
                var victoryBox = Object.FindObjectOfType<VictoryBoxWidget>();
                // All three step bars of the victory box are full after three wins.
                Assert.Equal(3, victoryBox.steps.Count(step => step.bar.fillAmount == 1f));
                BattleScene.Press(victoryBox, "OnClickWidget");
                // The first press claims the quest: one box, counted as the chest resource, and
                // 300 gold.
                Assert.True(Loop.RunUntil(() => server.Held("chest") == 1, 5f));
                Assert.Equal(gold + 300, server.Held("gold"));
                // Pressed again, the widget opens its popup with the fourth reward shown as
                // claimed.
                BattleScene.Press(victoryBox, "OnClickWidget");
                var popup = menus.GetMenuNow<VictoryBoxPopup>("VictoryBoxPopup");
                Assert.True(popup.isVisible && popup.rewardInfoWidgets[3].isClaimed);
                BattleScene.Press(popup, "OnCloseButtonClick");
                BattleScene.Press(Object.FindObjectOfType<FreeBoxWidget>(), "OnButtonClick");
                var gacha = menus.GetMenuNow<OpenGachaMenu>("OpenGachaMenu");
                // The gacha menu counts as shown once its first prize widget has a prize and its
                // close button is active; both presses below wait on this.
                Func<bool> shown = () => gacha.resourcePrizeWidgets[0].prize != null && gacha.closeButton.gameObject.activeSelf;
                Assert.True(Loop.RunUntil(shown, 5f));
                Assert.True(gacha.openButtonObject.activeSelf);
                // The claimed box is held, so the menu offers to open it.
                Assert.Equal("1 box owned", gacha.lootBoxesOwnedLabel.text);
                // Gold is read again after the free box's prizes, so the final label is checked
                // against the held box's gold alone.
                gold = server.Held("gold");

                BattleScene.Press(gacha, "OnOpenButtonClick");

                Assert.True(Loop.RunUntil(shown, 5f));
                thrown.Dispose();
                Assert.Empty(thrown);
                Assert.False(gacha.openButtonObject.activeSelf);
                // Opening spends the box on the server and the client, and the open button hides
                // once no box is held.
                Assert.Equal(0, server.Held("chest"));
                Assert.Equal(0, lobby.Resolve<zaltanix.corebase.user.UserController>().GetResourceAmount("chest"));
                // The first prize widget shows the server's gold gain with a plus sign.
                Assert.Equal("+" + (server.Held("gold") - gold), gacha.resourcePrizeWidgets[0].quantityLabel.text);
            }
        }

        [Fact]
        public void AFlashSaleIsBoughtOnceForItsCharactersTokensAndARefreshOffersItAgainWhenOver()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer lobby = Lobby(sandbox, data => data.Give("gems", 100));
                PlayerData server = sandbox.Server.State.Players.Values.Single();
                // Sale number 1, whose id is sent as the string "1"; the fragments of its
                // character are the tokens it sells.
                PlayerData.FlashSale sale = server.incrementalFlashSales[1];
                string fragment = "frag_" + sale.characterId;
                int gems = server.Held("gems");
                int tokens = server.ItemQuantity(fragment);
                var purchase = lobby.Resolve<CallIncrementalFlashSalesPurchase>();
                Action<CallIncrementalFlashSalesPurchase> buy = c =>
                {
                    c.saleId = "1";
                    c.characterId = sale.characterId;
                };

                // Only the first purchase succeeds; a fresh call object for the same sale hits the
                // purchase limit.
                Assert.Null(Send(purchase, buy));
                Assert.Equal(IncrementalSalePurchaseLimitReached, Send(lobby.Resolve<CallIncrementalFlashSalesPurchase>(), buy));

                // Worked: the sale costs 20 gems and gives 10 fragments, which is the single prize
                // the call reports.
                Assert.Equal(gems - 20, server.Held("gems"));
                Assert.Equal(tokens + 10, server.ItemQuantity(fragment));
                Assert.Equal(fragment, purchase.prizes.Single().json);
                GameDynamicModel client = lobby.Resolve<GameDynamicModel>("localplayer");
                // Once bought, the sale is hidden on the client, and the client's gems match the
                // server's.
                Assert.False(client.GetIncrementalFlashSale(1).show);
                Assert.Equal(gems - 20, client.players.Values.Single().resources["gems"]);

                // A refresh while the sale is still running keeps it hidden.
                Assert.Null(Send(lobby.Resolve<CallIncrementalFlashSalesRefresh>(), c => { }));
                Assert.False(client.GetIncrementalFlashSale(1).show);
                // Ending the sale now makes the next refresh offer it again, with an end time in
                // the future.
                sale.endTime = (int)Request.Now;
                Assert.Null(Send(lobby.Resolve<CallIncrementalFlashSalesRefresh>(), c => { }));
                Assert.True(client.GetIncrementalFlashSale(1).show);
                Assert.True(client.GetIncrementalFlashSale(1).endTime > Request.Now);
            }
        }

        [Fact]
        public void ACharacterIsBoughtInGameOnceForThePriceOfItsRarity()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer lobby = Lobby(sandbox, data =>
                {
                    // Removing echo means the player doesn't own it and can buy it.
                    data.characters.Remove("echo");
                    data.Give("gems", 200);
                });
                PlayerData server = sandbox.Server.State.Players.Values.Single();
                int gems = server.Held("gems");
                // The offer for rarity 0, whose price the purchase must take from the gems.
                CharacterInGameStaticModel offer = lobby.Resolve<GameStaticModel>().GetCharacterInGameByRarity(0);
                Action<CallBuyCharacterInGame> buy = c =>
                {
                    c.inGameId = offer.id;
                    c.characterId = "echo";
                };

                Assert.Null(Send(lobby.Resolve<CallBuyCharacterInGame>(), buy));
                // The player owns echo now, so the same purchase is refused.
                Assert.Equal(BadParameters, Send(lobby.Resolve<CallBuyCharacterInGame>(), buy));

                Assert.Equal(gems - offer.price, server.Held("gems"));
                Assert.Equal("echo", server.characters["echo"].templateId);
                GameDynamicModel client = lobby.Resolve<GameDynamicModel>("localplayer");
                Assert.Equal("echo", client.characters["echo"].templateId);
                // The purchase reaches the client's model and its character warehouse, not only
                // the server.
                Assert.NotNull(lobby.Resolve<zaltanix.killshow.CharacterWarehouse>().Find("echo"));
                Assert.Equal(gems - offer.price, client.players.Values.Single().resources["gems"]);
            }
        }

        [Fact]
        public void GoingToTheBackgroundSchedulesTheOpeningBoxesReminder()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer lobby = Lobby(sandbox, data => { });
                GameDynamicModel client = lobby.Resolve<GameDynamicModel>("localplayer");
                int now = lobby.Resolve<zaltanix.coreserver.controllers.ServerTimeController>().GetServerTimestamp();
                // A box whose opening ends 600 seconds after the server's current time.
                var box = new ChestDynamicModel { id = "box_1", templateId = "WOODEN_CHEST", status = ChestsConstants.OPENING, finish_time = now + 600 };
                client.SetPlayerChest(box.id, box);
                // Registered in the client's chest warehouse as a model built from the box and its
                // template, next to the player chest entry.
                client.chestWarehouse.Register(box.id, Chest(box, lobby));
                var generator = new GameObject("Notifications").AddComponent<KillshowLocalNotificationGenerator>();
                // Injected from the lobby's container before the pause it reacts to.
                lobby.InjectGameObject(generator.gameObject);

                // Going to the background makes the generator schedule its reminders.
                PlayerLoop.ApplicationPause(true);

                var scheduled = generator.scheduled.First();
                Assert.Equal("Box open", scheduled.subtitle);
                // The delay is the time left on the box, which can be up to 10 seconds less for
                // the time spent since now was read.
                Assert.InRange(scheduled.delaySeconds, 590, 600);

                PlayerLoop.ApplicationPause(false);
                // Clearing the status leaves no box opening, so the next pause schedules the
                // waiting boxes' reminder with a 300-second delay.
                box.status = null;
                PlayerLoop.ApplicationPause(true);

                Assert.Equal("Boxes waiting", generator.scheduled.First().subtitle);
                Assert.Equal(300, generator.scheduled.First().delaySeconds);
            }
        }

        [Fact]
        public void EveryScreenTheCodeAsksForIsFoundByItsNameInTheLobby()
        {
            using (var sandbox = new ServerSandbox())
            {
                Lobby(sandbox, data => { });
                var menus = Object.FindObjectOfType<MenuProvider>();

                // Lists each name for which the provider returns no menu; the list must be empty.
                Assert.Empty(Screens.Where(name => menus.GetMenuNow<BasicMenu>(name) == null));
            }
        }

        [Fact]
        public void TheNickPopupMarksABadWordAndMakesAGoodNickThePlayers()
        {
            using (var sandbox = new ServerSandbox())
            {
                Lobby(sandbox, data => { });
                var popup = Object.FindObjectOfType<MenuProvider>().GetMenuNow<NickPopup>("NickPopup");
                bool accepted = false;
                popup.Setup(() => accepted = true);
                popup.Show();
                Account account = sandbox.Server.State.Accounts.Values.Single();

                // The matched bad word is wrapped in bold red markup inside the field, and the
                // account's nick stays guest.
                popup.inputField.text = "shitty1";
                popup.OnAcceptButtonClick();
                Assert.Equal("<b><color=red>shit</color></b>ty1", popup.inputField.text);
                Assert.Equal("guest", account.Nick);

                popup.inputField.text = "Ranger";
                popup.OnAcceptButtonClick();
                Assert.True(Loop.RunUntil(() => accepted, 5f));
                // A good nick is saved with '#' and the account's id appended, and the user
                // controller's view shows the same nick.
                Assert.Equal("Ranger#" + account.Id, account.Nick);
                Assert.Equal(account.Nick, Object.FindObjectOfType<zaltanix.corebase.user.UserController>().View.Model.nick.Value);
            }
        }

        /// <summary>
        /// Each live button of the lobby's screens pressed as a player presses it, back in the
        /// lobby each time: the screens it leads to open, and none throws. The player, back in the
        /// game, holds a box it won.
        /// </summary>
        [Fact]
        public void TheLobbysButtonsOpenItsScreensAndNoneThrows()
        {
            using (var sandbox = new ServerSandbox())
            {
                // As in the loot box test, the seed lands after the first boot, so the lobby is
                // reset and entered again for the box to arrive with the login.
                Lobby(sandbox, data => data.playerChests["1"] = new PlayerData.Chest { id = "1", templateId = "WOODEN_CHEST", arena = "ARENA_1" });
                PlayerLoop.Reset();
                Lobby(sandbox, data => { });
                var thrown = new Thrown();
                var opened = new HashSet<string>();
                // Presses button i on pass i and ends when i runs past the buttons found, so each
                // live button is pressed once as long as the list keeps the same order on every
                // pass.
                for (int i = 0; ; i++)
                {
                    // Each pass starts from the lobby: popups are closed, every visible menu
                    // except the three bars is hidden, and then the lobby is shown.
                    Object.FindObjectOfType<MenuController>().CloseAllPopups();
                    Visible().Where(m => !new[] { "MainMenu", "TopWidgetBar", "SideWidgetBar" }.Contains(m.name)).ToList().ForEach(m => m.HideNow());
                    Scenes.ShowLobby();
                    List<BasicMenu> before = Visible();
                    // Takes only the active, interactable buttons of visible menus, in the
                    // menu-name order that Visible gives.
                    List<Button> buttons = before.SelectMany(m => m.GetComponentsInChildren<Button>(false)).Where(b => b.IsActive() && b.IsInteractable()).ToList();
                    if (i >= buttons.Count)
                    {
                        break;
                    }
                    buttons[i].onClick.Invoke();
                    Loop.RunUntil(() => false, 0.2f);
                    // Menus that are visible after the press but were not before are the ones it
                    // opened.
                    opened.UnionWith(Visible().Except(before).Select(m => m.name));
                }
                thrown.Dispose();

                Assert.Empty(thrown);
                Assert.Subset(opened, new HashSet<string> { "PlayMenu", "SeasonRewardsInfoPopup", "ShopMenu", "CollectionMenu",
                    "ChallengesMenu", "ChatMenu", "RankingMenu", "SettingsPopup", "OpenGachaMenu", "VictoryBoxPopup", "BoxInfoPopup" });
                // The challenges' daily reward showed what it gives, and the season popup the
                // rewards of the player's arena.
                Assert.Equal("100", Object.FindObjectOfType<MenuProvider>().GetMenuNow<ChallengesMenu>("ChallengesMenu").dailyRewards.widgets[0].quantityLabel.text);
                var season = Object.FindObjectOfType<MenuProvider>().GetMenuNow<SeasonRewardsInfoPopup>("SeasonRewardsInfoPopup");
                Assert.Equal(new[] { "500", "10", "20", "1", "5" },
                    season.arenaChestRewardWidgets.Concat(season.guaranteedArenaChestRewardWidgets).Select(w => w.quantityLabel.text));
            }
        }

        /// <summary>
        /// Keeps menus that are visible and active in the hierarchy, sorted by name so that button
        /// indexes line up from one pass to the next.
        /// </summary>
        private static List<BasicMenu> Visible()
        {
            return Object.FindObjectsOfType<BasicMenu>().Where(m => m.isVisible && m.gameObject.activeInHierarchy).OrderBy(m => m.name).ToList();
        }

        /// <summary>
        /// The screens that the game's code asks the menu provider for by name.
        /// </summary>
        private static readonly string[] Screens =
        {
            "MainMenu", "TopWidgetBar", "SideWidgetBar", "PlayMenu", "LobbyMenu", "ShopMenu", "CollectionMenu",
            "CharacterInfoMenu", "CardInfoMenu", "LevelUpMenu", "OpenGachaMenu", "BoxInfoPopup", "BoxShopInfoPopup",
            "SalesPopup", "SettingsPopup", "NickPopup", "RankingMenu", "ChallengesMenu", "SeasonRewardsInfoPopup",
            "SelectCharacterMenu", "IngameShopInfoPopup", "PrizeBar", "MatchmakingWaitPopup", "FriendListMenu",
            "ChatMenu", "LabelPopup", "WaitPopup", "WaitOrCancelPopup", "ConfirmationPopup", "GoToMenuPopup",
            "DialogTutorialPopup", "BattleMenu", "BattleLoadingMenu", "FinishBattleMenu", "EloChangeMenu",
            "DeathAreaWarningMenu",
        };

        /// <summary>
        /// The client's own code for a box in the wrong state, which the chest system passes to its
        /// failure callback.
        /// </summary>
        private const int ErrorCodesChestsInvalidState = zaltanix.ErrorCodes.ChestsInvalidState;

        /// <summary>
        /// The exceptions logged from its making until it is disposed.
        /// </summary>
        private sealed class Thrown : List<string>, IDisposable
        {
            public Thrown()
            {
                Application.logMessageReceived += Record;
            }

            /// <summary>
            /// Keeps only exceptions, with the message and trace joined.
            /// </summary>
            private void Record(string message, string trace, LogType type)
            {
                if (type == LogType.Exception) Add(message + trace);
            }

            /// <summary>
            /// Must be called, or the handler stays subscribed to the global log event.
            /// </summary>
            public void Dispose()
            {
                Application.logMessageReceived -= Record;
            }
        }

        /// <summary>
        /// Boots, gives the server's player what the test needs, and enters the lobby's scene.
        /// </summary>
        private static DiContainer Lobby(ServerSandbox sandbox, Action<PlayerData> seed)
        {
            var boot = Scenes.Boot();
            Assert.True(Loop.RunUntil(() => boot.bootCompleted, 10f));
            // The seed runs after the boot and changes only the server's data; Single fails unless
            // the server has exactly one player.
            seed(sandbox.Server.State.Players.Values.Single());
            // Returns the lobby scene's container, from which the tests resolve systems and calls.
            return LobbyScene.Enter().Container;
        }

        /// <summary>
        /// Sends the call and waits for its reply: null when it succeeded, else its error code.
        /// </summary>
        private static int? Send<T>(T call, Action<T> set) where T : CallBase
        {
            set(call);
            // -1 marks that no reply has come yet; the success callback sets null and the failure
            // callback sets the call's errorCode.
            int? result = -1;
            call.Call(c => result = null, c => result = c.errorCode);
            // Fails the test if neither callback runs within 5 seconds of loop time.
            Assert.True(Loop.RunUntil(() => result != -1, 5f));
            return result;
        }

        private static int? Chest(Action<Action<int?>> run)
        {
            int? result = -1;
            // The action receives one callback for both outcomes: null on success, a code on
            // failure.
            run(code => result = code);
            Assert.True(Loop.RunUntil(() => result != -1, 5f));
            return result;
        }

        private static ChestModel Chest(ChestDynamicModel data, DiContainer lobby)
        {
            var chest = new ChestModel();
            // The template comes from the static model, looked up by the box's templateId.
            chest.Init(data, lobby.Resolve<GameStaticModel>().GetChest(data.templateId));
            return chest;
        }
    }
}
