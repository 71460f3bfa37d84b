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
using zaltanix.taskmanager;
using ChatStatus = zaltanix.core.game.chat.ChatController.ChatStatus;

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
            var container = new DiContainer(Object.FindObjectOfType<SceneContext>().Container);
            var user = new GameObject(nick);
            var userController = user.AddComponent<UserController>();
            userController.InitialView = user.AddComponent<UserView>();
            userController.View.Model.nick.Value = nick;
            container.Bind<UserController>().FromInstance(userController).AsSingle();
            container.BindAllInterfacesAndSelf<MessageBus>().To<MessageBus>().AsSingle();
            Listen(container.Resolve<IMessageBus>(), _bobEvents);

            var chat = user.AddComponent<ChatController>();
            container.Inject(chat);
            chat.Initialize();
            chat.chatRegion = region;
            chat.Connect();
            Assert.True(Loop.RunUntil(() => chat.GetChannel(region) != null, 5f));
            return chat;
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
        /// A party invite travels as a private command: only the invited player hears it, and it
        /// stays out of both histories.
        /// </summary>
        [Fact]
        public void ACommandReachesOnlyTheNamedPlayerAndStaysOutOfTheHistory()
        {
            using (new ServerSandbox())
            {
                ChatController guest = Boot();
                ChatController bob = SecondPlayer(Bob, guest.chatRegion);

                guest.SendPrivateCommand(Bob, 1, "invite");
                Assert.True(Loop.RunUntil(() => _bobEvents.OfType<ChatCommandReceivedEvent>().Any(), 5f));
                ChatCommandReceivedEvent command = _bobEvents.OfType<ChatCommandReceivedEvent>().Single();
                Assert.Equal(new object[] { "guest", 1, "invite" }, new object[] { command.Sender, command.Message.CommandValue, command.Message.MessageText });
                Assert.Null(bob.GetMessageHistory("guest"));
                Assert.Null(guest.GetMessageHistory(Bob));
                Assert.DoesNotContain(_bobEvents, e => e is ChatMessageReceivedEvent);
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
