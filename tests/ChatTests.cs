/*
 * Tests of the game's chat, friends and party flows, run against a ServerSandbox and the
 * in-process chat service, with the engine loop driven by Loop.RunUntil until a condition holds or
 * its seconds run out. Boot and Lobby start the booted player, "guest". Player and LobbyPlayer
 * build more players in child containers of the scene's container, each with its own
 * UserController, MessageBus and ChatController, and connect them to the guest's region. Screens
 * are driven through BattleScene.Press with a handler name, and results are read back by resolving
 * from each player's container. The assembly attribute runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.Chat.StandIn;
using UnityEngine;
using Xunit;
using Zaltanix.Host;
using Zaltanix.Messaging;
using Zenject;
using zaltanix.core.game.chat;
using zaltanix.core.game.chat.events;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.chat;
using zaltanix.coreserver.calls.friends;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.friends;
using zaltanix.killshow;
using zaltanix.ui;
using zaltanix.taskmanager;
using ChatStatus = zaltanix.core.game.chat.ChatController.ChatStatus;
using CommandType = zaltanix.killshow.ChatCommandController.ChatCommandType;
using Object = UnityEngine.Object;

namespace Zaltanix.Tests
{
    /// <summary>
    /// The chat through the boot of the host's start: the booted player ("guest") and a second
    /// player of the same process ("bob"), each with a ChatController on the in-process chat
    /// service.
    /// </summary>
    public class ChatTests
    {
        /// <summary>
        /// The second player's nick. The tests also use it as the name of the private channel, the
        /// friend and the party member.
        /// </summary>
        private const string Bob = "bob";

        /// <summary>
        /// Filled by Listen in Boot. xUnit builds a new test class instance for each test, so each
        /// test starts with this list empty.
        /// </summary>
        private readonly List<IMessageBusEvent> _guestEvents = new List<IMessageBusEvent>();
        /// <summary>
        /// Filled only by Player when it builds a player without a party.
        /// </summary>
        private readonly List<IMessageBusEvent> _bobEvents = new List<IMessageBusEvent>();

        /// <summary>
        /// Boots against the sandbox's server, which brings the player's data (its main character)
        /// and the static data (the chat's history length); the login connects the chat.
        /// </summary>
        private ChatController Boot()
        {
            // Resetting the chat service before the boot means the chat connects after the reset.
            // The drop test shows that a reset cuts the connections that already exist.
            ChatServer.Reset();
            ITaskManager boot = Scenes.Boot();
            // The subscription is made before the loop runs the boot, so events raised during the
            // boot are recorded too.
            Listen(Object.FindObjectOfType<SceneContext>().Container.Resolve<IMessageBus>(), _guestEvents);
            Assert.True(Loop.RunUntil(() => boot.bootCompleted, 10f));
            var chat = Object.FindObjectOfType<ChatController>();
            // Being connected is not enough: the region's channel must also exist before messages
            // can go through it.
            Assert.True(Loop.RunUntil(() => chat.IsConnected && chat.GetChannel(chat.chatRegion) != null, 5f));
            return chat;
        }

        /// <summary>
        /// A second player's chat in the booted scene: its own account and message bus, the
        /// scene's game data, in the same region; connected as MainMenu does after a nick change.
        /// </summary>
        private ChatController SecondPlayer(string nick, string region)
        {
            // Resolve returns the very ChatController component that Player bound with
            // FromInstance.
            return Player(nick, region, false).Resolve<ChatController>();
        }

        /// <summary>
        /// Another player of the scene; with a party, its own lobby and party controller too.
        /// </summary>
        private DiContainer Player(string nick, string region, bool withParty)
        {
            // A child of the scene's container. Anything not bound here, such as game data and
            // static data, comes from the scene, while the bindings below shadow the scene's own.
            var container = new DiContainer(Object.FindObjectOfType<SceneContext>().Container);
            var user = new GameObject(nick);
            var userController = user.AddComponent<UserController>();
            userController.InitialView = user.AddComponent<UserView>();
            // The nick is set straight on the view's model, so this player's chat and commands
            // carry it, as the "bob" sender and party names in the tests show.
            userController.View.Model.nick.Value = nick;
            container.Bind<UserController>().FromInstance(userController).AsSingle();
            // A message bus of its own keeps this player's chat events apart from the guest's.
            container.BindAllInterfacesAndSelf<MessageBus>().To<MessageBus>().AsSingle();
            // The chat is a component added by hand, not created by the container. That is why it
            // is bound as an instance here and injected further down.
            var chat = user.AddComponent<ChatController>();
            container.Bind<ChatController>().FromInstance(chat).AsSingle();
            if (withParty)
            {
                user.AddComponent<PhotonView>();
                container.Bind<LobbySystem>().FromInstance(user.AddComponent<LobbySystem>()).AsSingle();
                container.BindAllInterfacesAndSelf<ChatCommandController>().To<ChatCommandController>().AsSingle();
                // Initialize is called by hand, after the controller's dependencies are bound and
                // before the chat connects.
                container.Resolve<ChatCommandController>().Initialize();
            }
            else
            {
                Listen(container.Resolve<IMessageBus>(), _bobEvents);
            }

            // Injection must come before Initialize, because AddComponent does not fill the
            // [Inject] members.
            container.Inject(chat);
            chat.Initialize();
            // The region is set after Initialize and before Connect, so the channel awaited below
            // is the region passed in.
            chat.chatRegion = region;
            chat.Connect();
            Assert.True(Loop.RunUntil(() => chat.GetChannel(region) != null, 5f));
            return container;
        }

        /// <summary>
        /// Records the four chat event types into one list in the order they arrive, so a test can
        /// check which event came first or last.
        /// </summary>
        private static void Listen(IMessageBus bus, List<IMessageBusEvent> events)
        {
            bus.Subscribe<ChatMessageReceivedEvent>(events.Add);
            bus.Subscribe<ChatCommandReceivedEvent>(events.Add);
            bus.Subscribe<ChatConnectEvent>(events.Add);
            bus.Subscribe<ChatDisconnectEvent>(events.Add);
        }

        /// <summary>
        /// The text of each message, in the list's order, ready to compare with an expected array.
        /// </summary>
        private static string[] Texts(List<ChatMessagePair> messages)
        {
            return messages.Select(pair => pair.Message.MessageText).ToArray();
        }

        [Fact]
        public void TheChatFactoryTestPassesInItsScene()
        {
            // Runs the scene-based integration test "TestChat". Single throws unless exactly one
            // result comes back, and that result must be the pass of the messages factory test.
            var results = IntegrationTestRunner.Run("TestChat");

            Assert.Equal("PASS TestChatMessagesFactory", results.Single().ToString());
        }

        /// <summary>
        /// The lobby's player, named, opens the chat screen from the main menu, types a message and
        /// presses send; the other player gets it and answers privately; back returns to the main
        /// menu.
        /// </summary>
        [Fact]
        public void TwoPlayersExchangeARegionMessageFromTheChatScreenAndAPrivateMessage()
        {
            // Disposing the sandbox at the end of the block ends this test's server.
            using (var sandbox = new ServerSandbox())
            {
                DiContainer guest = Lobby();
                // The server makes the nick unique, so every later check of the guest's name goes
                // through Nick rather than "Alice".
                TakeNick(guest, "Alice");
                ChatController chat = guest.Resolve<ChatController>();
                // "English" is the booted player's region here. It is also the key the server
                // history is checked under below.
                Assert.Equal("English", chat.chatRegion);
                ChatController bob = SecondPlayer(Bob, chat.chatRegion);
                ChatMenu menu = OpenChat(guest);

                Send(menu, "hello");
                // Exactly one message must reach bob, which also shows that the send was not
                // repeated.
                Assert.True(Loop.RunUntil(() => bob.GetMessages().Count == 1, 5f));
                IChatMessage received = bob.GetMessages()[0].Message;
                int level = guest.Resolve<IGameDynamicModel>("localplayer").GetMainCharacter().level;
                // The sender id is the guest's full, suffixed nick. The level is the main
                // character's level from the guest's own game data.
                Assert.Equal(new object[] { Nick(guest), "hello", level }, new object[] { received.SenderId, received.MessageText, received.Level });
                // The sender keeps its own message in its region list.
                Assert.Equal(new[] { "hello" }, Texts(chat.GetMessages()));
                // The input field is emptied after a successful send.
                Assert.Equal("", menu.messageInputField.text);
                // The server stores chat history under the region name.
                Assert.True(Loop.RunUntil(() => sandbox.Server.State.ChatHistory.ContainsKey("English"), 5f));

                bob.PublishPrivateMessage(Nick(guest), "psst");
                // A private message lands in a channel named after its sender, bob.
                Assert.True(Loop.RunUntil(() => chat.GetChannelMessages(Bob).Count == 1, 5f));
                Assert.Equal("psst", chat.GetChannelMessages(Bob)[0].Message.MessageText);
                // The private message does not enter the region list.
                Assert.Equal(new[] { "hello" }, Texts(chat.GetMessages()));

                // The top bar's back button returns to the main menu and hides the chat screen.
                BattleScene.Press(guest.Resolve<MenuProvider>().GetMenuNow<TopWidgetBar>("TopWidgetBar"), "OnBackButtonClick");
                Assert.Equal("MainMenu", guest.Resolve<MenuController>().currentMenu.name);
                Assert.False(menu.isVisible);
            }
        }

        [Fact]
        public void AnEmptyMessageOrOnePastTheMaximumLengthIsNotSent()
        {
            using (new ServerSandbox())
            {
                ChatController guest = Boot();
                ChatController bob = SecondPlayer(Bob, guest.chatRegion);

                // 141 characters are refused (null) and 140 are accepted, so 140 is the longest
                // message that is published. Empty text is refused too.
                Assert.Null(guest.PublishMessage(new string('x', 141)));
                Assert.Null(guest.PublishMessage(string.Empty));
                // The length limit holds for private messages as well.
                Assert.Null(guest.PublishPrivateMessage(Bob, new string('x', 141)));
                Assert.NotNull(guest.PublishMessage(new string('y', 140)));

                Assert.True(Loop.RunUntil(() => bob.GetMessages().Count == 1, 5f));
                // The extra 0.2 seconds of loop give any refused message time to show up, so the
                // next assertion proves it never arrived.
                Loop.RunUntil(() => false, 0.2f);
                Assert.Equal(new[] { new string('y', 140) }, Texts(bob.GetMessages()));
                // bob has no history with "guest" because the refused private message was never
                // sent.
                Assert.Null(bob.GetMessageHistory("guest"));
            }
        }

        [Fact]
        public void AFriendsStatusIsShownAndInvisibleShowsAsOffline()
        {
            using (new ServerSandbox())
            {
                ChatController guest = Boot();
                // The friend is added before bob exists, so its status starts as OFFLINE.
                guest.AddFriend(Bob, false);
                var changes = new List<ChatStatus>();
                // Every change is recorded, so the check further down looks only at the last two
                // entries.
                guest.onFriendStatusChanged += (user, status) => changes.Add(status);
                Assert.Equal(ChatStatus.OFFLINE, guest.GetFriendStatus(Bob));

                ChatController bob = SecondPlayer(Bob, guest.chatRegion);
                // The status travels as an int cast from ChatStatus.
                bob.SetStatus((int)ChatStatus.IN_PARTY);
                Assert.True(Loop.RunUntil(() => guest.GetFriendStatus(Bob) == ChatStatus.IN_PARTY, 5f));

                bob.SetStatus((int)ChatStatus.INVISIBLE);
                // INVISIBLE is shown to friends as OFFLINE, while bob keeps its earlier IN_PARTY
                // status in previousStatus.
                Assert.True(Loop.RunUntil(() => guest.GetFriendStatus(Bob) == ChatStatus.OFFLINE, 5f));
                Assert.Equal(ChatStatus.IN_PARTY, (ChatStatus)bob.previousStatus);
                // The last two changes the guest saw were IN_PARTY and then OFFLINE, with the
                // invisible status never exposed.
                Assert.Equal(new[] { ChatStatus.IN_PARTY, ChatStatus.OFFLINE }, changes.Skip(changes.Count - 2).ToArray());

                // After the friend is deleted, bob's next status change must not reach the guest.
                // The 0.2 second run gives it time to arrive if it were sent.
                guest.DeleteFriend(Bob, false);
                bob.SetStatus((int)ChatStatus.PLAYING);
                Loop.RunUntil(() => false, 0.2f);
                Assert.Equal(ChatStatus.OFFLINE, guest.GetFriendStatus(Bob));
            }
        }

        /// <summary>
        /// The lobby's chat (the booted player, "guest") and the party controller of each player.
        /// </summary>
        private static DiContainer Lobby()
        {
            // Starts the lobby scene. The returned scene context's container holds the guest's
            // chat and screens.
            SceneContext lobby = LobbyScene.Start();
            var chat = lobby.Container.Resolve<ChatController>();
            // The same connect-and-subscribe wait as in Boot.
            Assert.True(Loop.RunUntil(() => chat.IsConnected && chat.GetChannel(chat.chatRegion) != null, 5f));
            return lobby.Container;
        }

        /// <summary>
        /// Another player of the lobby with an account of its own: registered through the game's
        /// calls (its session, data, filled in its warehouses, and static data its own), with its
        /// friends' calls, chat, party and screens; in its lobby (its main menu shown), it takes a
        /// nick in the nick popup.
        /// </summary>
        private static DiContainer LobbyPlayer(DiContainer lobby, string nick)
        {
            // A child of the lobby's container. Every binding below belongs to this player alone
            // and shadows the lobby's binding of the same type and id.
            var container = new DiContainer(lobby);
            var user = new GameObject(nick);
            var userController = user.AddComponent<UserController>();
            userController.InitialView = user.AddComponent<UserView>();
            container.Bind<UserController>().FromInstance(userController).AsSingle();
            // The "localplayer" id bindings shadow the lobby's, so this player's screens and calls
            // read its own user model and game data.
            container.Bind<UserModel>().WithId("localplayer").FromInstance(userController.View.Model).AsCached();
            // The game data comes from the lobby's factory. It is bound under both its class and
            // its interface so that either kind of request gets this same object.
            GameDynamicModel data = lobby.Resolve<GameDynamicModel.Factory>().Create();
            container.Bind<GameDynamicModel>().WithId("localplayer").FromInstance(data).AsCached();
            container.Bind<IGameDynamicModel>().WithId("localplayer").FromInstance(data).AsCached();
            container.Bind<IGameStaticModel>().To<GameStaticModel>().AsSingle();
            var settings = ScriptableObject.CreateInstance<CoreServerSettings>();
            // The settings point at the same sandbox server the lobby uses.
            settings.serverUrl = Scenes.ServerUrl;
            container.Bind<CoreServerSettings>().FromInstance(settings).AsSingle();
            container.BindAllInterfacesAndSelf<MessageBus>().To<MessageBus>().AsSingle();
            container.Bind<CallFactory>().AsSingle();
            // Each call's factory is bound and resolved at once through BindCall.
            BindCall<CallUserRegister, CallUserRegister.Factory>(container);
            BindCall<CallUserChangeNick, CallUserChangeNick.Factory>(container);
            BindCall<CallAddMessage, CallAddMessage.Factory>(container);
            BindCall<CallGetHistory, CallGetHistory.Factory>(container);
            BindCall<CallInvite, CallInvite.Factory>(container);
            BindCall<CallRemove, CallRemove.Factory>(container);
            BindCall<CallRefresh, CallRefresh.Factory>(container);
            // The user calls controller is bound under its interfaces and itself, as a single
            // instance.
            container.BindAllInterfacesAndSelf<CallUserController>().To<CallUserController>().AsSingle();
            container.Bind<FriendsSystem>().AsSingle();
            user.AddComponent<PhotonView>();
            container.Bind<LobbySystem>().FromInstance(user.AddComponent<LobbySystem>()).AsSingle();
            container.BindAllInterfacesAndSelf<ChatCommandController>().To<ChatCommandController>().AsSingle();
            var chat = user.AddComponent<ChatController>();
            container.Bind<ChatController>().FromInstance(chat).AsSingle();
            var ui = new GameObject(nick + "UI");
            container.Bind<MenuProvider>().FromInstance(ui.AddComponent<MenuProvider>()).AsSingle();
            container.Bind<MenuController>().FromInstance(ui.AddComponent<MenuController>()).AsSingle();
            // Injects the components on the user GameObject and the UI GameObject, including the
            // ones added above. This has to happen before Initialize and before any screen is
            // used.
            container.InjectGameObject(user);
            container.InjectGameObject(ui);
            // The command controller is initialized by hand after injection, as in Player.
            container.Resolve<ChatCommandController>().Initialize();

            bool registered = false;
            // Registration must succeed within 10 seconds. The failure callback is empty, so a
            // failure shows up only as this timeout.
            container.Resolve<CallUserController>().Register(() => registered = true, (result, code) => { }, null);
            Assert.True(Loop.RunUntil(() => registered, 10f));
            // The game data is initialized only after registration has finished.
            data.Init();
            chat.Initialize();
            // Same region as the guest, so both share one region channel.
            chat.chatRegion = lobby.Resolve<ChatController>().chatRegion;
            chat.Connect();
            Assert.True(Loop.RunUntil(() => chat.GetChannel(chat.chatRegion) != null, 5f));
            var menus = container.Resolve<MenuProvider>();
            // The main menu is shown before the nick is taken, as in a lobby.
            container.Resolve<MenuController>().ShowMainMenu(menus.GetMenuNow<MainMenu>("MainMenu"), true);
            TakeNick(container, nick);
            return container;
        }

        /// <summary>
        /// The call's factory in the player's container, where it registers the call in the
        /// player's CallFactory.
        /// </summary>
        private static void BindCall<TCall, TFactory>(DiContainer container) where TFactory : Factory<TCall>
        {
            // The binding makes the factory's container inject it when it is created, so its
            // Create builds each call through this player's container.
            container.BindFactory<TCall, TFactory>();
            // Resolving right away creates the factory now, before any call is made.
            container.Resolve<TFactory>();
        }

        /// <summary>
        /// The player types its nick in the nick popup and presses accept; the server makes it
        /// unique and the chat connects again under it.
        /// </summary>
        private static void TakeNick(DiContainer player, string nick)
        {
            // GetMenuNow returns the named screen instance. The popup is shown the way the game
            // shows it.
            var popup = player.Resolve<MenuProvider>().GetMenuNow<NickPopup>("NickPopup");
            popup.Show();
            popup.inputField.text = nick;
            BattleScene.Press(popup, "OnAcceptButtonClick");
            var chat = player.Resolve<ChatController>();
            // The server appends "#" and a suffix to the nick. The chat reconnects under the new
            // nick, so the connection and the region channel are awaited again.
            Assert.True(Loop.RunUntil(() => Nick(player).StartsWith(nick + "#") && chat.IsConnected && chat.GetChannel(chat.chatRegion) != null, 10f));
        }

        private static string Nick(DiContainer player)
        {
            return player.Resolve<UserController>().GetNick();
        }

        /// <summary>
        /// The chat screen, opened as a player opens it: the main menu's chat preview pressed.
        /// </summary>
        private static ChatMenu OpenChat(DiContainer player)
        {
            var provider = player.Resolve<MenuProvider>();
            // Opening the chat goes through the main menu's chat preview button, as a player does.
            BattleScene.Press(provider.GetMenuNow<MainMenu>("MainMenu").chatPreviewWidget, "OnButtonClick");
            ChatMenu menu = provider.GetMenuNow<ChatMenu>("ChatMenu");
            Assert.True(menu.isVisible);
            return menu;
        }

        /// <summary>
        /// A message typed in the chat screen's input and sent with its button.
        /// </summary>
        private static void Send(ChatMenu menu, string text)
        {
            menu.messageInputField.text = text;
            BattleScene.Press(menu, "OnSendMessageButtonClick");
        }

        /// <summary>
        /// The two players ask each other to be friends through their friends' systems, as the
        /// chat screen does, and follow each other's status on the chat.
        /// </summary>
        private static void Befriend(DiContainer one, DiContainer other)
        {
            // Both directions are needed: each player invites the other through the server and
            // adds it to its chat friends to follow its status.
            foreach (var (asker, asked) in new[] { (one, other), (other, one) })
            {
                bool invited = false;
                asker.Resolve<FriendsSystem>().InviteFriend(Nick(asked), () => invited = true, null);
                Assert.True(Loop.RunUntil(() => invited, 10f));
                asker.Resolve<ChatController>().AddFriend(Nick(asked), false);
            }
            // Refreshing runs only after both invites are done, so each player's friend list picks
            // up the other.
            foreach (DiContainer player in new[] { one, other })
            {
                bool refreshed = false;
                player.Resolve<FriendsSystem>().RefreshFriends(() => refreshed = true, null);
                Assert.True(Loop.RunUntil(() => refreshed, 10f));
            }
        }

        /// <summary>
        /// Subscribes to the command controller and returns a list that keeps growing as commands
        /// arrive. It must be called before the commands it is meant to catch are sent.
        /// </summary>
        private static List<(PartyPlayerModel, CommandType)> Heard(DiContainer player)
        {
            var heard = new List<(PartyPlayerModel, CommandType)>();
            player.Resolve<ChatCommandController>().onCommandReceived += (model, type) => heard.Add((model, type));
            return heard;
        }

        private static string[] Party(DiContainer player)
        {
            // Party member nicks in list order. A trailing "?" marks a member whose join is not
            // yet confirmed.
            return player.Resolve<LobbySystem>().model.partyPlayers.Select(p => p.friendModel.Nick + (p.isJoinConfirmed ? "" : "?")).ToArray();
        }

        /// <summary>
        /// The host presses the play screen's team slot and picks its friend in the friend picker;
        /// the friend's invite pop-up shows the host, its avatar and the time left, and its accept
        /// puts the friend into the host's slot, until the host leaves.
        /// </summary>
        [Fact]
        public void APartyInviteReachesTheInvitedPlayerWhoJoinsTheHostsPartyUntilTheHostLeaves()
        {
            using (new ServerSandbox())
            {
                DiContainer guest = Lobby();
                TakeNick(guest, "Alice");
                DiContainer bob = LobbyPlayer(guest, "Bobby");
                Befriend(guest, bob);
                var provider = guest.Resolve<MenuProvider>();
                // The play button opens the play screen.
                BattleScene.Press(provider.GetMenuNow<MainMenu>("MainMenu").playSectionWidget, "OnPlayButtonClick");
                var play = provider.GetMenuNow<PlayMenu>("PlayMenu");
                PlayTeamPlayerWidget slot = play.playTeamPlayerWidgets[0];
                // Pressing an empty team slot opens the friend picker.
                BattleScene.Press(slot, "OnButtonClick");
                EnhancedUI.EnhancedScroller.EnhancedScroller rows = provider.GetMenuNow<FriendListMenu>("FriendListMenu").chatFriendScroller.enhancedScroller;
                // bob is the guest's only friend, so the picker shows exactly one row.
                Assert.True(Loop.RunUntil(() => rows.activeCellViews.Count == 1, 5f));
                BattleScene.Press((ChatFriendButton)rows.activeCellViews[0], "OnButtonClick");
                // Picking bob puts it in the guest's party as unconfirmed. The slot shows its name
                // but hides the level until it joins.
                Assert.Equal(new[] { Nick(bob) + "?" }, Party(guest));
                Assert.Equal(new object[] { Nick(bob), false }, new object[] { slot.nameLabel.text, slot.levelWidgetObject.activeSelf });

                var popup = bob.Resolve<MenuProvider>().GetMenuNow<PartyInviteNotificationMenu>("PartyInviteNotificationMenu");
                Assert.True(Loop.RunUntil(() => popup.isVisible && popup.timeLeftLabel.text != "", 5f));
                Assert.Equal(new[] { Nick(guest), "defaultAvatar" }, new[] { popup.playerNameLabel.text, popup.avatarIcon.sprite.name });
                // The invite lasts 30 seconds. 29 is allowed in case a second ticks before the
                // check.
                Assert.Matches("^(30|29)s$", popup.timeLeftLabel.text);
                // bob has no party until it accepts.
                Assert.Empty(Party(bob));

                BattleScene.Press(popup, "OnAcceptButtonClick");
                // Accepting gives bob the guest as its only member, takes it to the play screen
                // and sets its chat status to IN_PARTY.
                Assert.Equal(new[] { Nick(guest) }, Party(bob));
                Assert.Equal("PlayMenu", bob.Resolve<MenuController>().currentMenu.name);
                Assert.Equal(ChatStatus.IN_PARTY, bob.Resolve<ChatController>().chatStatus);
                // The slot's level appears once the host learns that bob has confirmed.
                Assert.True(Loop.RunUntil(() => slot.levelWidgetObject.activeSelf, 5f));
                // The level shown is the one in the guest's friend record for bob.
                string level = (guest.Resolve<IGameDynamicModel>("localplayer").GetFriends().GetFriendByNick(Nick(bob)).Level).ToString();
                Assert.Equal(new[] { Nick(bob), level }, new[] { slot.nameLabel.text, slot.levelLabel.text });
                Assert.True(guest.Resolve<LobbySystem>().model.AreAllPartyJoinConfirmed());

                // When the host leaves, bob's party empties, bob becomes its own host, its status
                // goes back to CONNECTED and the slot's name is hidden.
                BattleScene.Press(play, "OnLeavePartyButtonClick");
                Assert.True(Loop.RunUntil(() => Party(bob).Length == 0, 5f));
                Assert.True(bob.Resolve<LobbySystem>().IsPartyHost());
                Assert.Equal(ChatStatus.CONNECTED, bob.Resolve<ChatController>().chatStatus);
                Assert.False(slot.nameLabel.gameObject.activeSelf);
            }
        }

        /// <summary>
        /// Who joins learns of the other members from the host, and they of it; an invite turned
        /// down is a kick for them; a member who leaves goes from every list.
        /// </summary>
        [Fact]
        public void WhoJoinsLearnsOfTheOthersAndATurnedDownInviteOrALeaverGoesFromEveryList()
        {
            using (new ServerSandbox())
            {
                DiContainer guest = Lobby();
                string region = guest.Resolve<ChatController>().chatRegion;
                // Three players with parties in the guest's region. No friendship is needed for
                // party commands sent directly.
                DiContainer bob = Player(Bob, region, true);
                DiContainer carol = Player("carol", region, true);
                DiContainer dave = Player("dave", region, true);
                // Listeners are attached before any invite is sent.
                var carolHeard = Heard(carol);
                var daveHeard = Heard(dave);
                var host = guest.Resolve<ChatCommandController>();

                // bob is invited but answers only much later, so it stays unconfirmed in every
                // list until then.
                host.SendPartyInvite(new PartyPlayerModel(null, new Friend { Nick = Bob }));
                host.SendPartyInvite(new PartyPlayerModel(null, new Friend { Nick = "carol" }));
                Assert.True(Loop.RunUntil(() => carolHeard.Count == 1, 5f));
                carol.Resolve<ChatCommandController>().AcceptPartyInvite(carolHeard[0].Item1);
                Assert.True(Loop.RunUntil(() => Party(carol).Length == 2, 5f));
                // The new member's list comes from the host: the host first, then bob still
                // pending. A member never lists itself.
                Assert.Equal(new[] { "guest", "bob?" }, Party(carol));

                host.SendPartyInvite(new PartyPlayerModel(null, new Friend { Nick = "dave" }));
                // Inviting dave reaches carol as well, who now lists three members.
                Assert.True(Loop.RunUntil(() => Party(carol).Length == 3 && daveHeard.Count == 1, 5f));
                dave.Resolve<ChatCommandController>().AcceptPartyInvite(daveHeard[0].Item1);
                // Once dave accepts, carol's last entry turns into a confirmed "dave", and dave
                // learns of the others from the host.
                Assert.True(Loop.RunUntil(() => Party(carol).Last() == "dave" && Party(dave).Length == 3, 5f));
                Assert.Equal(new[] { "guest", "bob?", "carol" }, Party(dave));
                // The host's list holds everyone but itself, in the order they were invited.
                Assert.Equal(new[] { "bob?", "carol", "dave" }, Party(guest));

                // bob turns down the invite it got from "guest". The others hear this as
                // PARTY_KICK_PLAYER, and bob disappears from every list.
                bob.Resolve<ChatCommandController>().RejectPartyInvite(new PartyPlayerModel(null, new Friend { Nick = "guest" }));
                Assert.True(Loop.RunUntil(() => Party(carol).Length == 2 && Party(dave).Length == 2, 5f));
                Assert.Equal(CommandType.PARTY_KICK_PLAYER, carolHeard.Last().Item2);
                Assert.Equal(new[] { "carol", "dave" }, Party(guest));
                // With bob gone, the host's remaining members are all confirmed.
                Assert.True(guest.Resolve<LobbySystem>().model.AreAllPartyJoinConfirmed());

                // dave leaving removes it from the host's and carol's lists and empties dave's own
                // list.
                dave.Resolve<ChatCommandController>().LeaveParty();
                Assert.True(Loop.RunUntil(() => Party(guest).Length == 1 && Party(carol).Length == 1, 5f));
                Assert.Equal(new[] { "guest" }, Party(carol));
                Assert.Empty(Party(dave));
            }
        }

        /// <summary>
        /// Two players of the lobby add each other from each other's message on the chat screen:
        /// the server makes them friends, each tells the other over the chat, and each shows the
        /// other in its friend list as online; one deletes the other through the confirmation, which
        /// the back button dismisses.
        /// </summary>
        [Fact]
        public void TwoPlayersAddEachOtherFromTheirMessagesAndOneDeletesTheOther()
        {
            using (new ServerSandbox())
            {
                DiContainer guest = Lobby();
                TakeNick(guest, "Alice");
                DiContainer bob = LobbyPlayer(guest, "Bobby");
                // Both players open their chat screens and post a message, so each can find the
                // other's message.
                ChatMenu guestMenu = OpenChat(guest), bobMenu = OpenChat(bob);
                Send(guestMenu, "hi");
                Send(bobMenu, "hey");
                foreach (var (player, menu, other) in new[] { (guest, guestMenu, bob), (bob, bobMenu, guest) })
                {
                    EnhancedUI.EnhancedScroller.EnhancedScroller messages = menu.chatMessagesScroller.enhancedScroller;
                    // Each call reads the scroller's active cells afresh, so the Press below uses
                    // the cell found after the wait.
                    Func<ChatMessageCellView> message = () => messages.activeCellViews.Cast<ChatMessageCellView>().FirstOrDefault(cell => cell.message.SenderId == Nick(other));
                    Assert.True(Loop.RunUntil(() => message() != null, 5f));
                    BattleScene.Press(message(), "OnButtonClick");
                    // Selecting a stranger's message shows the add-friend button.
                    Assert.True(menu.chatSelectedPlayerWidget.addFriendButton.gameObject.activeSelf);
                    BattleScene.Press(menu, "OnAddFriendButtonClick");
                }

                foreach (var (player, menu, other) in new[] { (guest, guestMenu, bob), (bob, bobMenu, guest) })
                {
                    Friend friend = null;
                    // The assignment inside the condition keeps the friend record once the server
                    // has made them friends.
                    Assert.True(Loop.RunUntil(() => (friend = player.Resolve<IGameDynamicModel>("localplayer").GetFriends().GetFriendByNick(Nick(other))) != null, 10f));
                    Assert.Equal("defaultAvatar", friend.Avatar);
                    // The friend list's counter reaches "1/1" for the single friend.
                    Assert.True(Loop.RunUntil(() => menu.chatFriendListWidget.chatFriendScroller.friendAmountLabel.text == "1/1", 5f));
                }
                var rows = guestMenu.chatFriendListWidget.chatFriendScroller.enhancedScroller;
                var row = (ChatFriendButton)rows.activeCellViews.Single();
                // The one row shows bob as Online.
                Assert.Equal(new[] { Nick(bob), "Online" }, new[] { row.friend.Nick, row.status.text });

                // The platform's back button dismisses the confirmation and keeps the friend.
                BattleScene.Press(row, "OnDeleteButtonClick");
                guest.Resolve<MenuProvider>().GetMenuNow<ConfirmationPopup>("ConfirmationPopup").OnNativeBackButtonClick();
                // RunUntil must time out: for 3 seconds bob's friends never empty, so dismissing
                // with the back button deleted nothing.
                Assert.False(Loop.RunUntil(() => bob.Resolve<IGameDynamicModel>("localplayer").GetFriends().friends.Count == 0, 3f));
                BattleScene.Press(row, "OnDeleteButtonClick");
                // The same delete, this time accepted in the confirmation.
                BattleScene.Press(guest.Resolve<MenuProvider>().GetMenuNow<ConfirmationPopup>("ConfirmationPopup"), "OnAcceptButtonClick");
                // The server removes the friendship on both sides, and the guest's counter drops
                // to "0/0".
                Assert.True(Loop.RunUntil(() => bob.Resolve<IGameDynamicModel>("localplayer").GetFriends().friends.Count == 0, 10f));
                Assert.Empty(guest.Resolve<IGameDynamicModel>("localplayer").GetFriends().friends);
                Assert.Equal("0/0", guestMenu.chatFriendListWidget.chatFriendScroller.friendAmountLabel.text);
            }
        }

        /// <summary>
        /// The lobby's friend picker, as the play screen opens it to invite: it lists the connected
        /// friends out of the party and takes only one that is free; the matchmaking pop-up lets
        /// only the party's host cancel.
        /// </summary>
        [Fact]
        public void TheFriendPickerTakesOnlyAFreeFriendAndOnlyTheHostMayCancelMatchmaking()
        {
            using (new ServerSandbox())
            {
                DiContainer guest = Lobby();
                TakeNick(guest, "Alice");
                DiContainer bobPlayer = LobbyPlayer(guest, "Bobby");
                Befriend(guest, bobPlayer);
                ChatController bob = bobPlayer.Resolve<ChatController>();
                // bob is marked as in a party before the picker opens.
                bob.SetStatus((int)ChatStatus.IN_PARTY);
                var provider = guest.Resolve<MenuProvider>();
                var picker = provider.GetMenuNow<FriendListMenu>("FriendListMenu");
                ChatFriendButton chosen = null;
                picker.SetFriendSelectedCallback(button => chosen = button);
                picker.Show();
                EnhancedUI.EnhancedScroller.EnhancedScroller rows = picker.chatFriendScroller.enhancedScroller;

                // The row's status text follows the chat status, so the test waits for "In party".
                Assert.True(Loop.RunUntil(() => rows.activeCellViews.Count == 1 && ((ChatFriendButton)rows.activeCellViews[0]).status.text == "In party", 5f));
                var row = (ChatFriendButton)rows.activeCellViews[0];
                Assert.Equal(new[] { "1/1", "In party" }, new[] { picker.chatFriendScroller.friendAmountLabel.text, row.status.text });
                // A friend already in a party cannot be picked, so the callback never fires.
                row.OnButtonClick();
                Assert.Null(chosen);

                bob.SetStatus((int)ChatStatus.CONNECTED);
                // Once bob is CONNECTED again, its row reads "Online".
                Assert.True(Loop.RunUntil(() => row.status.text == "Online", 5f));
                row.OnButtonClick();
                // A free friend is passed to the callback, and the picker hides.
                Assert.Same(row, chosen);
                Assert.False(picker.isVisible);

                var wait = provider.GetMenuNow<MatchmakingWaitPopup>("MatchmakingWaitPopup");
                wait.Show();
                // With no party, the guest can cancel matchmaking: the close button is shown.
                Assert.True(wait.closeButton.gameObject.activeSelf);
                wait.Hide();
                // A member flagged as host makes the guest a non-host, so showing the popup again
                // hides the close button.
                guest.Resolve<LobbySystem>().model.partyPlayers.Add(new PartyPlayerModel(null, chosen.friend) { isPartyHost = true });
                wait.Show();
                Assert.False(wait.closeButton.gameObject.activeSelf);
            }
        }

        [Fact]
        public void AfterADropTheChatReconnectsResubscribesAndRestoresTheStatus()
        {
            using (new ServerSandbox())
            {
                ChatController guest = Boot();
                // A status is set before the drop so that its return afterwards can be checked.
                guest.SetStatus((int)ChatStatus.CONNECTED);
                // Boot events are cleared, so the list holds only the drop and the reconnect.
                _guestEvents.Clear();

                // Resetting the chat service cuts the live connection.
                ChatServer.Reset();
                Assert.True(Loop.RunUntil(() => !guest.IsConnected, 2f));
                // While disconnected, the chat's own status reads OFFLINE.
                Assert.Equal(ChatStatus.OFFLINE, guest.chatStatus);
                // The chat reconnects and rejoins its region with no call from the test.
                Assert.True(Loop.RunUntil(() => guest.IsConnected && guest.GetChannel(guest.chatRegion) != null, 5f));
                // The status set before the drop comes back after reconnecting.
                Assert.Equal(ChatStatus.CONNECTED, guest.chatStatus);
                Assert.IsType<ChatDisconnectEvent>(_guestEvents.First());
                // The disconnect event comes first and the connect event last.
                Assert.IsType<ChatConnectEvent>(_guestEvents.Last());
            }
        }
    }
}
