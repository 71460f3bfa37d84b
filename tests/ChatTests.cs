using System.Collections.Generic;
using System.Collections.Specialized;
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
using zaltanix.coreserver.friends;
using zaltanix.killshow;
using zaltanix.ui;
using zaltanix.taskmanager;
using ChatStatus = zaltanix.core.game.chat.ChatController.ChatStatus;
using CommandType = zaltanix.killshow.ChatCommandController.ChatCommandType;

namespace Zaltanix.Tests
{
    /// <summary>
    /// The chat through the boot of the host's start: the booted player ("guest") and a second
    /// player of the same process ("bob"), each with a ChatController on the in-process chat
    /// service.
    /// </summary>
    public class ChatTests
    {
        private const string Bob = "bob";

        private readonly List<IMessageBusEvent> _guestEvents = new List<IMessageBusEvent>();
        private readonly List<IMessageBusEvent> _bobEvents = new List<IMessageBusEvent>();

        /// <summary>
        /// Boots against the sandbox's server, which brings the player's data (its main character)
        /// and the static data (the chat's history length); the login connects the chat.
        /// </summary>
        private ChatController Boot()
        {
            ChatServer.Reset();
            ITaskManager boot = Scenes.Boot();
            Listen(Object.FindObjectOfType<SceneContext>().Container.Resolve<IMessageBus>(), _guestEvents);
            Assert.True(Loop.RunUntil(() => boot.bootCompleted, 10f));
            var chat = Object.FindObjectOfType<ChatController>();
            Assert.True(Loop.RunUntil(() => chat.IsConnected && chat.GetChannel(chat.chatRegion) != null, 5f));
            return chat;
        }

        /// <summary>
        /// A second player's chat in the booted scene: its own account and message bus, the
        /// scene's game data, in the same region; connected as MainMenu does after a nick change.
        /// </summary>
        private ChatController SecondPlayer(string nick, string region)
        {
            return Player(nick, region, false).Resolve<ChatController>();
        }

        /// <summary>
        /// Another player of the scene; with a party, its own lobby and party controller too.
        /// </summary>
        private DiContainer Player(string nick, string region, bool withParty)
        {
            var container = new DiContainer(Object.FindObjectOfType<SceneContext>().Container);
            var user = new GameObject(nick);
            var userController = user.AddComponent<UserController>();
            userController.InitialView = user.AddComponent<UserView>();
            userController.View.Model.nick.Value = nick;
            container.Bind<UserController>().FromInstance(userController).AsSingle();
            container.BindAllInterfacesAndSelf<MessageBus>().To<MessageBus>().AsSingle();
            var chat = user.AddComponent<ChatController>();
            container.Bind<ChatController>().FromInstance(chat).AsSingle();
            if (withParty)
            {
                user.AddComponent<PhotonView>();
                container.Bind<LobbySystem>().FromInstance(user.AddComponent<LobbySystem>()).AsSingle();
                container.BindAllInterfacesAndSelf<ChatCommandController>().To<ChatCommandController>().AsSingle();
                container.Resolve<ChatCommandController>().Initialize();
            }
            else
            {
                Listen(container.Resolve<IMessageBus>(), _bobEvents);
            }

            container.Inject(chat);
            chat.Initialize();
            chat.chatRegion = region;
            chat.Connect();
            Assert.True(Loop.RunUntil(() => chat.GetChannel(region) != null, 5f));
            return container;
        }

        private static void Listen(IMessageBus bus, List<IMessageBusEvent> events)
        {
            bus.Subscribe<ChatMessageReceivedEvent>(events.Add);
            bus.Subscribe<ChatCommandReceivedEvent>(events.Add);
            bus.Subscribe<ChatConnectEvent>(events.Add);
            bus.Subscribe<ChatDisconnectEvent>(events.Add);
        }

        private static string[] Texts(List<ChatMessagePair> messages)
        {
            return messages.Select(pair => pair.Message.MessageText).ToArray();
        }

        [Fact]
        public void TheChatFactoryTestPassesInItsScene()
        {
            var results = IntegrationTestRunner.Run("TestChat");

            Assert.Equal("PASS TestChatMessagesFactory", results.Single().ToString());
        }

        [Fact]
        public void TwoPlayersExchangeARegionMessageAndAPrivateMessage()
        {
            using (var sandbox = new ServerSandbox())
            {
                ChatController guest = Boot();
                Assert.Equal("English", guest.chatRegion);
                ChatController bob = SecondPlayer(Bob, guest.chatRegion);

                guest.PublishMessage("hello");
                Assert.True(Loop.RunUntil(() => bob.GetMessages().Count == 1, 5f));
                IChatMessage received = bob.GetMessages()[0].Message;
                int level = Object.FindObjectOfType<SceneContext>().Container.Resolve<IGameDynamicModel>("localplayer").GetMainCharacter().level;
                Assert.Equal(new object[] { "guest", "hello", level }, new object[] { received.SenderId, received.MessageText, received.Level });
                Assert.Equal(new[] { "hello" }, Texts(guest.GetMessages()));
                Assert.True(Loop.RunUntil(() => sandbox.Server.State.ChatHistory.ContainsKey("English"), 5f));

                bob.PublishPrivateMessage("guest", "psst");
                Assert.True(Loop.RunUntil(() => guest.GetChannelMessages(Bob).Count == 1, 5f));
                Assert.Equal("psst", guest.GetChannelMessages(Bob)[0].Message.MessageText);
                Assert.Equal(new[] { "hello" }, Texts(guest.GetMessages()));
                Assert.Contains(_guestEvents, e => e is ChatMessageReceivedEvent r && r.Senders.SequenceEqual(new[] { Bob }));
            }
        }

        [Fact]
        public void AnEmptyMessageOrOnePastTheMaximumLengthIsNotSent()
        {
            using (new ServerSandbox())
            {
                ChatController guest = Boot();
                ChatController bob = SecondPlayer(Bob, guest.chatRegion);

                Assert.Null(guest.PublishMessage(new string('x', 141)));
                Assert.Null(guest.PublishMessage(string.Empty));
                Assert.Null(guest.PublishPrivateMessage(Bob, new string('x', 141)));
                Assert.NotNull(guest.PublishMessage(new string('y', 140)));

                Assert.True(Loop.RunUntil(() => bob.GetMessages().Count == 1, 5f));
                Loop.RunUntil(() => false, 0.2f);
                Assert.Equal(new[] { new string('y', 140) }, Texts(bob.GetMessages()));
                Assert.Null(bob.GetMessageHistory("guest"));
            }
        }

        [Fact]
        public void AFriendsStatusIsShownAndInvisibleShowsAsOffline()
        {
            using (new ServerSandbox())
            {
                ChatController guest = Boot();
                guest.AddFriend(Bob, false);
                var changes = new List<ChatStatus>();
                guest.onFriendStatusChanged += (user, status) => changes.Add(status);
                Assert.Equal(ChatStatus.OFFLINE, guest.GetFriendStatus(Bob));

                ChatController bob = SecondPlayer(Bob, guest.chatRegion);
                bob.SetStatus((int)ChatStatus.IN_PARTY);
                Assert.True(Loop.RunUntil(() => guest.GetFriendStatus(Bob) == ChatStatus.IN_PARTY, 5f));

                bob.SetStatus((int)ChatStatus.INVISIBLE);
                Assert.True(Loop.RunUntil(() => guest.GetFriendStatus(Bob) == ChatStatus.OFFLINE, 5f));
                Assert.Equal(ChatStatus.IN_PARTY, (ChatStatus)bob.previousStatus);
                Assert.Equal(new[] { ChatStatus.IN_PARTY, ChatStatus.OFFLINE }, changes.Skip(changes.Count - 2).ToArray());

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
            SceneContext lobby = LobbyScene.Start();
            var chat = lobby.Container.Resolve<ChatController>();
            Assert.True(Loop.RunUntil(() => chat.IsConnected && chat.GetChannel(chat.chatRegion) != null, 5f));
            return lobby.Container;
        }

        private static List<(PartyPlayerModel, CommandType)> Heard(DiContainer player)
        {
            var heard = new List<(PartyPlayerModel, CommandType)>();
            player.Resolve<ChatCommandController>().onCommandReceived += (model, type) => heard.Add((model, type));
            return heard;
        }

        private static string[] Party(DiContainer player)
        {
            return player.Resolve<LobbySystem>().model.partyPlayers.Select(p => p.friendModel.Nick + (p.isJoinConfirmed ? "" : "?")).ToArray();
        }

        [Fact]
        public void APartyInviteReachesTheInvitedPlayerWhoJoinsTheHostsPartyUntilTheHostLeaves()
        {
            using (new ServerSandbox())
            {
                DiContainer guest = Lobby();
                var guestHeard = Heard(guest);
                DiContainer bob = Player(Bob, guest.Resolve<ChatController>().chatRegion, true);
                var bobHeard = Heard(bob);
                var guestLobby = guest.Resolve<LobbySystem>();
                var bobLobby = bob.Resolve<LobbySystem>();

                var invited = new PartyPlayerModel(null, new Friend { Nick = Bob, Level = 3 });
                guest.Resolve<ChatCommandController>().SendPartyInvite(invited);
                Assert.Equal(new[] { "bob?" }, Party(guest));
                Assert.True(guestLobby.IsPartyHost() && !guestLobby.model.AreAllPartyJoinConfirmed());
                Assert.True(Loop.RunUntil(() => bobHeard.Count == 1, 5f));
                (PartyPlayerModel host, CommandType invite) = bobHeard[0];
                Assert.Equal(new object[] { CommandType.NEW_PARTY_INVITE, "guest" }, new object[] { invite, host.friendModel.Nick });
                Assert.Empty(Party(bob));
                var popup = bob.Resolve<MenuProvider>().GetMenuNow<PartyInviteNotificationMenu>("PartyInviteNotificationMenu");
                Assert.Same(host, popup.partyInviteModel.senderPlayerModel);

                bob.Resolve<ChatCommandController>().AcceptPartyInvite(host);
                Assert.Equal(new[] { "guest" }, Party(bob));
                Assert.False(bobLobby.IsPartyHost());
                Assert.True(Loop.RunUntil(() => guestHeard.Count == 1, 5f));
                Assert.Equal((invited, CommandType.PARTY_INVITE_ACCEPT), guestHeard[0]);
                Assert.True(guestLobby.model.AreAllPartyJoinConfirmed());
                Assert.Equal(ChatStatus.IN_PARTY, bob.Resolve<ChatController>().chatStatus);
                Assert.Null(bob.Resolve<ChatController>().GetMessageHistory("guest"));

                guest.Resolve<ChatCommandController>().LeaveParty();
                Assert.True(Loop.RunUntil(() => bobHeard.Count == 2, 5f));
                Assert.Equal((host, CommandType.PARTY_LEAVE), bobHeard[1]);
                Assert.Empty(Party(bob));
                Assert.True(bobLobby.IsPartyHost());
                Assert.Equal(ChatStatus.CONNECTED, bob.Resolve<ChatController>().chatStatus);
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
                DiContainer bob = Player(Bob, region, true);
                DiContainer carol = Player("carol", region, true);
                DiContainer dave = Player("dave", region, true);
                var carolHeard = Heard(carol);
                var daveHeard = Heard(dave);
                var host = guest.Resolve<ChatCommandController>();

                host.SendPartyInvite(new PartyPlayerModel(null, new Friend { Nick = Bob }));
                host.SendPartyInvite(new PartyPlayerModel(null, new Friend { Nick = "carol" }));
                Assert.True(Loop.RunUntil(() => carolHeard.Count == 1, 5f));
                carol.Resolve<ChatCommandController>().AcceptPartyInvite(carolHeard[0].Item1);
                Assert.True(Loop.RunUntil(() => Party(carol).Length == 2, 5f));
                Assert.Equal(new[] { "guest", "bob?" }, Party(carol));

                host.SendPartyInvite(new PartyPlayerModel(null, new Friend { Nick = "dave" }));
                Assert.True(Loop.RunUntil(() => Party(carol).Length == 3 && daveHeard.Count == 1, 5f));
                dave.Resolve<ChatCommandController>().AcceptPartyInvite(daveHeard[0].Item1);
                Assert.True(Loop.RunUntil(() => Party(carol).Last() == "dave" && Party(dave).Length == 3, 5f));
                Assert.Equal(new[] { "guest", "bob?", "carol" }, Party(dave));
                Assert.Equal(new[] { "bob?", "carol", "dave" }, Party(guest));

                bob.Resolve<ChatCommandController>().RejectPartyInvite(new PartyPlayerModel(null, new Friend { Nick = "guest" }));
                Assert.True(Loop.RunUntil(() => Party(carol).Length == 2 && Party(dave).Length == 2, 5f));
                Assert.Equal(CommandType.PARTY_KICK_PLAYER, carolHeard.Last().Item2);
                Assert.Equal(new[] { "carol", "dave" }, Party(guest));
                Assert.True(guest.Resolve<LobbySystem>().model.AreAllPartyJoinConfirmed());

                dave.Resolve<ChatCommandController>().LeaveParty();
                Assert.True(Loop.RunUntil(() => Party(guest).Length == 1 && Party(carol).Length == 1, 5f));
                Assert.Equal(new[] { "guest" }, Party(carol));
                Assert.Empty(Party(dave));
            }
        }

        /// <summary>
        /// A friend who accepted the player tells it over the chat (the friends' refresh command);
        /// the player's friends come again from the server and the new friend is announced.
        /// </summary>
        [Fact]
        public void AFriendsRefreshCommandBringsTheNewFriendFromTheServer()
        {
            using (var sandbox = new ServerSandbox())
            {
                DiContainer guest = Lobby();
                var other = sandbox.Post("User/Register", new NameValueCollection { { "device", "other" } });
                string otherNick = sandbox.Server.State.Accounts[(string)other["player"]["id_user"]].Nick = "Other#" + other["player"]["id_user"];
                bool invited = false;
                guest.Resolve<FriendsSystem>().InviteFriend(otherNick, () => invited = true, null);
                Assert.True(Loop.RunUntil(() => invited, 10f));
                sandbox.Post("Friends/Accept", new NameValueCollection { { "session", (string)other["session"] }, { "nick", "guest" } });
                var announced = new List<(Friend, bool)>();
                guest.Resolve<ChatCommandController>().OnRefreshFriendsSuccess += (friend, isAdded) => announced.Add((friend, isAdded));

                Player(otherNick, guest.Resolve<ChatController>().chatRegion, false).Resolve<ChatController>().RefreshFriends("guest", true);
                Assert.True(Loop.RunUntil(() => announced.Count == 1, 10f));
                Assert.Equal((otherNick, true), (announced[0].Item1.Nick, announced[0].Item2));
                Assert.Same(announced[0].Item1, guest.Resolve<IGameDynamicModel>("localplayer").GetFriends().GetFriendByNick(otherNick));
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
                const string bobNick = "Bob#2";
                var data = guest.Resolve<GameDynamicModel>("localplayer");
                data.friends = new FriendModel();
                data.friends.friends[bobNick] = new Friend { Nick = bobNick, Avatar = "avatar_bob" };
                guest.Resolve<ChatController>().AddFriend(bobNick, false);
                ChatController bob = Player(bobNick, guest.Resolve<ChatController>().chatRegion, false).Resolve<ChatController>();
                var provider = guest.Resolve<MenuProvider>();
                var picker = provider.GetMenuNow<FriendListMenu>("FriendListMenu");
                ChatFriendButton chosen = null;
                picker.SetFriendSelectedCallback(button => chosen = button);
                picker.Show();
                EnhancedUI.EnhancedScroller.EnhancedScroller rows = picker.chatFriendScroller.enhancedScroller;
                Assert.Empty(rows.activeCellViews);

                bob.SetStatus((int)ChatStatus.IN_PARTY);
                Assert.True(Loop.RunUntil(() => rows.activeCellViews.Count == 1, 5f));
                var row = (ChatFriendButton)rows.activeCellViews[0];
                Assert.Equal(new[] { "1/1", "In party" }, new[] { picker.chatFriendScroller.friendAmountLabel.text, row.status.text });
                row.OnButtonClick();
                Assert.Null(chosen);

                bob.SetStatus((int)ChatStatus.CONNECTED);
                Assert.True(Loop.RunUntil(() => row.status.text == "Online", 5f));
                row.OnButtonClick();
                Assert.Same(row, chosen);
                Assert.False(picker.isVisible);

                var wait = provider.GetMenuNow<MatchmakingWaitPopup>("MatchmakingWaitPopup");
                wait.Show();
                Assert.True(wait.closeButton.gameObject.activeSelf);
                wait.Hide();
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
                guest.SetStatus((int)ChatStatus.CONNECTED);
                _guestEvents.Clear();

                ChatServer.Reset();
                Assert.True(Loop.RunUntil(() => !guest.IsConnected, 2f));
                Assert.Equal(ChatStatus.OFFLINE, guest.chatStatus);
                Assert.True(Loop.RunUntil(() => guest.IsConnected && guest.GetChannel(guest.chatRegion) != null, 5f));
                Assert.Equal(ChatStatus.CONNECTED, guest.chatStatus);
                Assert.IsType<ChatDisconnectEvent>(_guestEvents.First());
                Assert.IsType<ChatConnectEvent>(_guestEvents.Last());
            }
        }
    }
}
