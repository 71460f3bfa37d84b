/*
 * Wraps a Photon Chat client in a Unity component: a LoginOkEvent from the global message bus
 * triggers Connect, Update pumps the client every frame, and the IChatClientListener callbacks
 * turn connection, message, subscription and friend-status traffic into cached state and
 * message-bus events. Outgoing messages are built from user and main-character data, serialized to
 * JSON, sent through Photon and stored in a per-key history; public ones are also posted to the
 * game server, from which GetChatHistoryFromServer can read them back. The history keeps the
 * newest message at index 0 and is trimmed to a configured maximum. Online status is tracked as a
 * current and a previous value so pause, resume and reconnects can restore it, and a coroutine
 * keeps calling Connect after a disconnect while reconnecting is enabled, until the configured
 * timeout.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using ExitGames.Client.Photon.Chat;
using ExitGames.Client.Photon;
using System;
using System.Collections;
using Newtonsoft.Json;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using zaltanix.corebase.user;
using zaltanix.core.model.character;
using zaltanix.corebase;
using zaltanix.kernel;
using Zaltanix.Kernel;
using zaltanix.core.game.chat.events;
using Zaltanix.Messaging;
using Zaltanix.Frameworks.Clans.Systems;
using Zaltanix.Core.Game.Base.Warehouses;

namespace zaltanix.core.game.chat
{
    /// <summary>
    /// Zenject fills the injected fields; Initialize must have run before a LoginOkEvent can start
    /// a connection, and most chat methods need Connect to have created the client first.
    /// </summary>
    public class ChatController : MonoBehaviour, IChatClientListener, IInitializable, IDisposable
    {
        //BEGIN INJECTS
        [Inject]
        protected ChatSettings _chatSettings;
        [Inject]
        protected UserController _userController;
        [Inject]
        IMessageBusGlobalSubscriber _messageBus;
        [Inject]
        IWarehouse<Character> _characterWarehouse;
        [Inject]
        json.IJsonSystem _json;
        [Inject]
        ChatMessageFactory _chatMessageFactory;
        [Inject]
        ServerTimeController _serverTime;
        [Inject]
        IGameStaticModel _gameStaticModel;
        [Inject]
        CallFactory _callFactory;
        [Inject]
        ClanSystem _clanSystem;
        /// <summary>
        /// The dynamic model bound under this id supplies the main character (for the level) and
        /// the friends list loaded on connect.
        /// </summary>
        [Inject(Id = "localplayer")]
        IGameDynamicModel _gameDynamicModel;
        //END INJECTS
        Action<IMessageBusEvent> _onLoginOk;


        //Events
        public const int REFRESH_FRIENDS_COMMAND = 0;
        /// <summary>
        /// Raised from OnStatusUpdate with the friend's name and the mapped status; null when
        /// nothing listens.
        /// </summary>
        public Action<string, ChatStatus> onFriendStatusChanged;
        //End Events

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Null until the first Connect, and replaced by a new client on every Connect, so only
        /// some members guard against null; publishing, subscribing and friend methods expect it to
        /// exist.
        /// </summary>
        ChatClient _chatClient;
        /// <summary>
        /// Filled lazily from the dynamic model and read for the sender level in CreateChatMessage.
        /// </summary>
        CharacterDynamicModel _user;
        /// <summary>
        /// Reset by Connect; the first OnGetMessages call after each connect only sets it and drops
        /// its messages.
        /// </summary>
        bool _firstMessageLoadDone = false;
        /// <summary>
        /// Default channel for the overloads without a channel argument and the channel subscribed
        /// in OnConnected, so it must be set before the connection completes.
        /// </summary>
        public string chatRegion;

        /// <summary>
        /// Kept per entry so history reads never decode again and the JSON form stays available.
        /// </summary>
        public class MessagesHistoryModel //Encapsulates the messages so they are not encoded / decoded over and over again.
        {
            public string EncodedMessage;
            public IChatMessage DecodedMessage;

            public MessagesHistoryModel(string encodedMessage, IChatMessage decodedMessage)
            {
                EncodedMessage = encodedMessage;
                DecodedMessage = decodedMessage;
            }
        }
        ChatStatus _chatStatus = ChatStatus.OFFLINE;
        /// <summary>
        /// Filled by OnStatusUpdate and pruned by DeleteFriend; a friend appears here only after
        /// Photon has reported a status.
        /// </summary>
        Dictionary<string, ChatStatus> _friendsStatus = new Dictionary<string, ChatStatus>();
        /// <summary>
        /// Keys are channel names for public messages and user names for private ones, since
        /// private messages are stored under the other user's name.
        /// </summary>
        readonly Dictionary<string, List<MessagesHistoryModel>> _messagesHistory = new Dictionary<string, List<MessagesHistoryModel>>(); //Key -> Chat region, Entry -> List of messages.

        /// <summary>
        /// False before the first Connect because the client is still null.
        /// </summary>
        public bool canChat { get { return _chatClient != null && _chatClient.CanChat; } }
        /// <summary>
        /// Set by Connect and cleared on quit or when the Reconnect coroutine times out;
        /// OnDisconnected starts a retry only while it is true.
        /// </summary>
        bool _reconnect;
        /// <summary>
        /// Keeps at most one retry coroutine running; cleared when the connection succeeds or the
        /// application quits.
        /// </summary>
        Coroutine _reconnectCoroutine;



        /// <summary>
        /// Values are sent to Photon as the online status integer; an incoming 0 is turned into
        /// OFFLINE in OnStatusUpdate.
        /// </summary>
        public enum ChatStatus
        {
            OFFLINE = 999,
            INVISIBLE = 1,
            CONNECTED = 1000,
            PLAYING = 1001,
            IN_PARTY = 1002,
            CONNECTING = 1004
        }

        public ChatStatus chatStatus
        {
            get
            {
                return _chatStatus;
            }

            private set
            {
                _chatStatus = value;
            }
        }
        /// <summary>
        /// Status held before the last change, restored on resume and when the client becomes able
        /// to chat while OFFLINE.
        /// </summary>
        public int previousStatus { get; private set; }

        /// <summary>
        /// For example PLAYING or IN_PARTY count as connected, while CONNECTING, INVISIBLE and
        /// OFFLINE do not.
        /// </summary>
        public static bool IsConnectedStatus(ChatStatus status)
        {
            return status != ChatStatus.OFFLINE && status != ChatStatus.INVISIBLE && status != ChatStatus.CONNECTING;
        }

        #region IInitializable Implementation

        /// <summary>
        /// Only subscribes; no connection starts until a LoginOkEvent arrives.
        /// </summary>
        public void Initialize()
        {
            SubscribeToEvents();
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Also reached through TaskCleanChat; it drops the login subscription and the cached
        /// history but leaves the Photon client connected.
        /// </summary>
        public void Dispose()
        {
            UnSubscribeToEvents();
            _messagesHistory.Clear();
        }

        #endregion

        #region Events Listeners

        public void SubscribeToEvents()
        {
            // The delegate is kept in a field so UnSubscribeToEvents can pass the same instance
            // that was subscribed.
            _onLoginOk = (e) => Connect();
            _messageBus.Subscribe<LoginOkEvent>(_onLoginOk);
        }

        public void UnSubscribeToEvents()
        {
            _messageBus.UnSubscribe<LoginOkEvent>(_onLoginOk);
        }

        #endregion

        /// <summary>
        /// Photon's ChatClient only sends, receives and raises the listener callbacks inside
        /// Service, so every callback below runs here on the main thread.
        /// </summary>
        void Update()
        {
            if(_chatClient != null)
            _chatClient.Service();
        }

        #region Messaging and Channel Management

        /// <summary>
        /// Each call builds a fresh client and drops the old reference, which is how the Reconnect
        /// coroutine retries.
        /// </summary>
        public void Connect()
        {
            _chatClient = new ChatClient(this, ConnectionProtocol.Udp);
            _user = _gameDynamicModel.GetMainCharacter();

            AuthenticationValues authValues = new AuthenticationValues { UserId = _userController.GetNick() };
            // Resetting these makes the next OnConnected, the next first message batch and the
            // next disconnect behave as for a new session.
            IsConnected = false;
            _firstMessageLoadDone = false;
            _reconnect = true;

            // The suffix keeps editor and debug builds apart from release builds; a
            // ProtocolVersion of "1.2" becomes "1.2_development" in the editor and
            // "1.2_production" in a release build.
            string version = _chatSettings.ProtocolVersion;
            if(Application.isEditor || Debug.isDebugBuild)
            {
                version += "_development";
            }
            else
            {
                version += "_production";
            }
            _chatClient.Connect(_chatSettings.AppId, version, authValues);

        }

        public void Disconnect()
        {
            if (_chatClient != null)
                _chatClient.Disconnect();
        }

        public IChatMessage PublishMessage(string message)
        {
            return PublishMessage(message, chatRegion);
        }

        /// <summary>
        /// The own message is added to history here because OnGetMessages skips messages whose
        /// sender is the local nick; it is then posted to the game server for later history reads.
        /// </summary>
        public IChatMessage PublishMessage(string message, string channel) //Name of the channel - > usually a region.
        {
            // Empty or too long text sends nothing and returns null.
            if (!ValidateMessage(message))
                return null;

            if (_user == null)
            {
                _user = _gameDynamicModel.GetMainCharacter();
            }

            IChatMessage chatMessage = CreateChatMessage(message, (int)ChatMessage.ChatType.NORMAL_MESSAGE);
            string encoded = EncodeMessage(chatMessage);
            _chatClient.PublishMessage(channel, encoded);
            AddMessageToHistory(channel, encoded, chatMessage);
            SendMessageToServer(channel, encoded);
            return chatMessage;
        }

        /// <summary>
        /// Stored under the receiver's name and not posted to the game server, unlike public
        /// messages.
        /// </summary>
        public IChatMessage PublishPrivateMessage(string receiverUserName, string message)
        {
            if (!ValidateMessage(message))
                return null;

            IChatMessage chatMessage = CreateChatMessage(message, (int)ChatMessage.ChatType.PRIVATE_MESSAGE);
            string encoded = EncodeMessage(chatMessage);
            _chatClient.SendPrivateMessage(receiverUserName, encoded);
            AddMessageToHistory(receiverUserName, encoded, chatMessage);
            return chatMessage;
        }

        /// <summary>
        /// Sends a private command. This command is a message that is sent to the user in a silent way. It is used for actions such as player invites, game accept/declines, and friend list refreshes.
        /// </summary>
        public IChatMessage SendPrivateCommand(string receiverUserName, int commandValue, string message = "")
        {
            // Commands skip ValidateMessage, so an empty text is allowed, and they are never
            // stored in history.
            if (receiverUserName == null || message == null)
                return null;
            IChatMessage chatMessage = CreateChatMessage(message, (int)ChatMessage.ChatType.COMMAND);
            // Set after creation because CreateChatMessage only fills the common fields.
            chatMessage.CommandValue = commandValue;
            string encoded = EncodeMessage(chatMessage);
            _chatClient.SendPrivateMessage(receiverUserName, encoded);
            return chatMessage;
        }

        /// <summary>
        /// Pulls the nick and Elo from the user controller, the level from the main character, the
        /// clan from the clan system and the time from the server clock.
        /// </summary>
        IChatMessage CreateChatMessage(string message, int typeValue)
        {
            if (_user == null)
                _user = _gameDynamicModel.GetMainCharacter();

            IChatMessage chatMessage = _chatMessageFactory.Create();
            chatMessage.SenderId = _userController.GetNick();
            chatMessage.MessageText = message;
            chatMessage.Elo = _userController.GetElo();
            chatMessage.Level = _user.level;
            chatMessage.TypeValue = typeValue;
            if (_clanSystem.IsMember())
            {
                // Non-members get an empty string so the serialized field is never null.
                chatMessage.ClanId = _userController.View.Model.clanName;
            }
            else
            {
                chatMessage.ClanId = string.Empty;
            }
            chatMessage.TimeStamp = _serverTime.GetServerTimestamp();
            return chatMessage;
        }

        /// <summary>
        /// With a MaxMessageLength of 140, lengths 1 to 140 pass, while 0 and 141 fail.
        /// </summary>
        bool ValidateMessage(string message)
        {
            if (message.Length > _chatSettings.MaxMessageLength || message.Length < 1)
            {
                return false;
            }
            return true;
        }

        public Dictionary<string, IChatMessage> GetLastMessage()
        {
            return GetLastMessage(chatRegion);
        }

        /// <summary>
        /// Index 0 is the newest message, so the result holds at most one entry, keyed by its
        /// sender.
        /// </summary>
        public Dictionary<string, IChatMessage> GetLastMessage(string channel)
        {
            var messages = new Dictionary<string, IChatMessage>();
            List<MessagesHistoryModel> channelMessages = GetMessageHistory(channel);
            if (channelMessages != null && channelMessages.Count > 0)
            {
                IChatMessage lastMessage = channelMessages[0].DecodedMessage;
                messages.Add(lastMessage.SenderId, lastMessage);
            }
            return messages;
        }

        public List<ChatMessagePair> GetMessages()
        {
            return GetChannelMessages(chatRegion);
        }

        /// <summary>
        /// Returns the message history for the given channel. Messages are already decoded. 0 index = last index.
        /// </summary>
        public List<ChatMessagePair> GetChannelMessages(string channel)
        {
            // Order is kept, so index 0 of the result is the newest message.
            var messages = new List<ChatMessagePair>();
            List<MessagesHistoryModel> channelMessages = GetMessageHistory(channel);
            if (channelMessages != null)
            {
                foreach (MessagesHistoryModel model in channelMessages)
                {
                    messages.Add(new ChatMessagePair(model.DecodedMessage.SenderId, model.DecodedMessage));
                }
            }
            return messages;
        }

        /// <summary>
        /// Looks up a channel among the public channels known to the Photon client instance.
        /// Returns null if the channel is not found.
        /// </summary>
        public ChatChannel GetChannel(string channel)
        {
            ChatChannel chatChannel = null;
            // TryGetValue leaves the variable null when the channel is unknown.
            _chatClient.PublicChannels.TryGetValue(channel, out chatChannel);
            return chatChannel;
        }

        /// <summary>
        /// Returns the cached list itself, so changes made by a caller alter the stored history.
        /// </summary>
        public List<MessagesHistoryModel> GetMessageHistory(string channel)
        {
            if (!_messagesHistory.ContainsKey(channel))
                return null;
            return _messagesHistory[channel];
        }

        /// <summary>
        /// Creates the list on first use of a key, drops the oldest entry when full, then inserts
        /// at the front; with max_history_messages 50 and 50 stored, index 49 is removed and the
        /// new message becomes index 0, keeping 50.
        /// </summary>
        void AddMessageToHistory(string channel, string encodedMessage, IChatMessage decodedMessage)
        {
            List<MessagesHistoryModel> messages = null;
            if (!_messagesHistory.ContainsKey(channel))
            {
                messages = new List<MessagesHistoryModel>();
                _messagesHistory.Add(channel, messages);
            }
            else
            {
                messages = _messagesHistory[channel];
            }

            ConfigurationStaticModel config = _gameStaticModel.GetConfiguration();
            if (messages.Count >= config.max_history_messages)
            {
                int index = messages.Count - 1;
                messages.RemoveAt(index);
            }
            messages.Insert(0, new MessagesHistoryModel(encodedMessage, decodedMessage));
        }

        void SendMessageToServer(string channel, string message) //Sends a message to the server so it gets saved in the history, so a user can get the messages when they connect.
        {
            // The server result is only logged; a failure does not retry or touch the local
            // history.
            var call = _callFactory.Create<zaltanix.coreserver.calls.chat.CallAddMessage>();
            call.message = message;
            call.channel = channel;
            call.Call((callObject) =>
            {
                Debug.Log("PHOTON CHAT: Message sent to the server.");
            },
            (callObject) =>
            {
                Debug.Log("PHOTON CHAT: Error sending message to the server");
            });
        }

        /// <summary>
        /// On success the returned messages go through ProcessMessageHistory and are added to the
        /// same local history and announced on the bus.
        /// </summary>
        public void GetChatHistoryFromServer(string channel)
        {
            zaltanix.coreserver.calls.chat.CallGetHistory call = _callFactory.Create<zaltanix.coreserver.calls.chat.CallGetHistory>();
            call.channel = channel;
            call.Call((callObject) =>
            {
                ProcessMessageHistory(channel, call.chat_history);
            },
            (callObject) =>
            {
                Debug.Log("PHOTON CHAT: Error retrieving chat history from the server");
            });
        }

        string EncodeMessage(IChatMessage message)
        {
            return _json.SerializeObject(message);
        }

        /// <summary>
        /// Each decode fills a new factory instance from the JSON text, so decoded messages share
        /// no state.
        /// </summary>
        IChatMessage DecodeMessage(object message)
        {
            string strMessage = message.ToString();
            IChatMessage chatMessage = _chatMessageFactory.Create();
            _json.PopulateObject(strMessage, chatMessage);
            return chatMessage;
        }

        /// <summary>
        /// With ReconnectTime 1 and ReconnectTimeout 60 it checks once a second, calls Connect
        /// whenever the client reports Disconnected, and gives up when the counted time reaches 61;
        /// it ends early once the client reaches ConnectedToFrontEnd.
        /// </summary>
        IEnumerator Reconnect()
        {
            float time = 0f;
            while (_reconnect && _chatClient.State != ChatState.ConnectedToFrontEnd)
            {
                if (_chatClient.State == ChatState.Disconnected)
                {
                    Connect();
                }
                yield return new WaitForSeconds(_chatSettings.ReconnectTime);
                time += _chatSettings.ReconnectTime;
                if (time > _chatSettings.ReconnectTimeout)
                {
                    _reconnect = false;
                }
            }
            yield return null;
        }

        /// <summary>
        /// Status goes to OFFLINE first while the client may still deliver it, and reconnecting is
        /// disabled before Disconnect so OnDisconnected does not start a new retry.
        /// </summary>
        void OnApplicationQuit()
        {
            SetStatus((int)ChatStatus.OFFLINE);
            _reconnect = false;
            if(_reconnectCoroutine != null)
            {
                StopCoroutine(_reconnectCoroutine);
                _reconnectCoroutine = null;
            }

            if (_chatClient != null)
            {
                _chatClient.Disconnect();
            }
            UnSubscribeToEvents();
        }

        /// <summary>
        /// SetStatus records the status being replaced, so PLAYING becomes previous on pause and is
        /// set again on resume.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                SetStatus((int)ChatStatus.OFFLINE);
            }
            else
            {
                SetStatus(previousStatus);
            }
        }

        #endregion

        #region Channel Management Methods (Mainly for use Inside of the PlayMaker module, so we can change channels from there)
        public void SubscribeToChannel(string channel)
        {
            SubscribeToChannel(channel, 0);
        }

        public void SubscribeToChannels(string[] channels)
        {
            SubscribeToChannels(channels, 0);
        }

        /// <summary>
        /// The history count is passed to Photon as the number of earlier channel messages to
        /// deliver; 0 asks for none.
        /// </summary>
        public void SubscribeToChannel(string channel, int history)
        {
            SubscribeToChannels(new string[] { channel }, history);
        }

        public void SubscribeToChannels(string[] channels, int history)
        {
            _chatClient.Subscribe(channels, history);
        }

        public void UnsubscribeToChannel(string channel)
        {
            _chatClient.Unsubscribe(new string[] { channel });
        }

        public void UnsubscribeToChannel(string[] channels)
        {
            _chatClient.Unsubscribe(channels);
        }


        #endregion

        #region IChatClientListener Implementation

        #region Useless Things to implement this feature

        /// <summary>
        /// Every Photon debug level is logged the same way.
        /// </summary>
        public void DebugReturn(DebugLevel level, string message)
        {
            Debug.Log("PHOTON CHAT: " + message);
        }

        /// <summary>
        /// While the client can chat the current status is sent again, or the previous one restored
        /// if it was OFFLINE; otherwise the status is set to OFFLINE locally.
        /// </summary>
        public void OnChatStateChange(ChatState state)
        {
            if (_chatClient.CanChat)
            {
                if (chatStatus == ChatStatus.OFFLINE)
                {
                    SetStatus(previousStatus);
                }
                else
                {
                    SetStatus((int)chatStatus);
                }
            }
            else
            {
                SetStatus((int)ChatStatus.OFFLINE);
            }
        }

        #endregion

        /// <summary>
        /// Restores the status, stops any retry, registers friends with Photon so their status
        /// updates arrive, and subscribes to chatRegion asking for max_history_messages earlier
        /// messages.
        /// </summary>
        public void OnConnected()
        {
            IsConnected = true;
            if (chatStatus == ChatStatus.OFFLINE)
            {
                SetStatus(previousStatus);
            }
            else
            {
                SetStatus((int)chatStatus);
            }

            if (_reconnectCoroutine != null)
            {
                StopCoroutine(_reconnectCoroutine);
                _reconnectCoroutine = null;
            }

            //Load Friends
            var friends = _gameDynamicModel.GetFriends();
            // Only the keys of the friends map are used, as the user ids Photon watches.
            if (friends != null && friends.friends != null)
            {
                var friendsIds = new List<string>();
                foreach (string friendId in friends.friends.Keys)
                {
                    friendsIds.Add(friendId);
                }
                SetFriendList(friendsIds);
            }

            Debug.Log("PHOTON CHAT: Chat connected");
            ConfigurationStaticModel config = _gameStaticModel.GetConfiguration();
            SubscribeToChannel(chatRegion, config.max_history_messages);
        }

        /// <summary>
        /// Fires ChatDisconnectEvent on every disconnect, but starts a retry only when reconnecting
        /// is enabled and no retry is running.
        /// </summary>
        public void OnDisconnected()
        {
            IsConnected = false;
            if(_reconnect && _reconnectCoroutine == null)
            {
                _reconnectCoroutine = StartCoroutine(Reconnect());
            }
            Debug.Log("PHOTON CHAT: Chat disconnected");
            _messageBus.Notify<ChatDisconnectEvent>(new ChatDisconnectEvent());
        }

        /// <summary>
        /// A null map does nothing; each channel is processed on its own and raises its own event.
        /// </summary>
        public void ProcessMessageHistory(Dictionary<string, string[]> chatHistory)
        {
            if (chatHistory != null)
            {
                foreach (KeyValuePair<string, string[]> channelHistory in chatHistory)
                {
                    var channelName = channelHistory.Key;
                    var messages = channelHistory.Value;
                    ProcessMessageHistory(channelName, messages);
                }
            }
        }

        /// <summary>
        /// Messages are added in array order and each insert goes to the front, so input
        /// ["a","b","c"] leaves c at index 0, then b, then a; one event carries them all in input
        /// order.
        /// </summary>
        public void ProcessMessageHistory(string channelName, string[] encodedMessages)
        {
            var senders = new string[encodedMessages.Length];
            IChatMessage[] messages = new IChatMessage[encodedMessages.Length];
            for (int i = 0; i < encodedMessages.Length; i++)
            {
                string encodedMessage = encodedMessages[i];
                IChatMessage message = DecodeMessage(encodedMessage);
                senders[i] = message.SenderId;
                messages[i] = message;
                AddMessageToHistory(channelName, encodedMessage, message);
            }

            if (messages.Length > 0)
            {
                _messageBus.Notify<ChatMessageReceivedEvent>(new ChatMessageReceivedEvent(channelName, senders, messages));
            }
        }

        /// <summary>
        /// After the first call, messages sent by the local nick are dropped since PublishMessage
        /// already stored them; senders ["me","bob"] yield an event holding only bob's message.
        /// </summary>
        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
            if (_firstMessageLoadDone)
            {
                var localMessages = new List<IChatMessage>(messages.Length);
                var localSenders = new List<string>(messages.Length);
                for (int i = 0; i < senders.Length; i++)
                {
                    if (senders[i] == _userController.GetNick())
                    {
                        continue;
                    }
                    var encodedMessage = (string)messages[i];
                    IChatMessage message = DecodeMessage(encodedMessage);
                    localMessages.Add(message);
                    localSenders.Add(senders[i]);
                    AddMessageToHistory(channelName, encodedMessage, message);
                }

                IChatMessage[] decodedMessages = localMessages.ToArray();
                if (decodedMessages.Length > 0)
                {
                    // Only the senders of the kept messages are passed, so they line up by index
                    // with decodedMessages.
                    _messageBus.Notify<ChatMessageReceivedEvent>(new ChatMessageReceivedEvent(channelName, localSenders.ToArray(), decodedMessages));
                }
            }
            else
            {
                _firstMessageLoadDone = true;
            }
        }

        /// <summary>
        /// Commands go out as ChatCommandReceivedEvent and are not stored; other private messages
        /// are stored under the sender's name before being announced.
        /// </summary>
        public void OnPrivateMessage(string sender, object message, string channelName)
        {
            var encodedMessage = (string)message;
            IChatMessage decodedMessage = DecodeMessage(encodedMessage);
            if (decodedMessage.TypeValue == (int)ChatMessage.ChatType.COMMAND)
            {
                _messageBus.Notify<ChatCommandReceivedEvent>(new ChatCommandReceivedEvent(channelName, sender, decodedMessage));
            }
            else
            {
                AddMessageToHistory(sender, encodedMessage, decodedMessage);
                _messageBus.Notify<ChatMessageReceivedEvent>(new ChatMessageReceivedEvent(channelName, new string[] { sender }, new IChatMessage[] { decodedMessage }));
            }
        }

        /// <summary>
        /// Only the first channel name is logged, and ChatConnectEvent is raised for each subscribe
        /// callback.
        /// </summary>
        public void OnSubscribed(string[] channels, bool[] results)
        {
            Debug.Log("PHOTON CHAT: Subscribed to channel " + channels[0]);
            _messageBus.Notify<ChatConnectEvent>(new ChatConnectEvent());
        }

        public void OnUnsubscribed(string[] channels)
        {
            Debug.Log("PHOTON CHAT: Unsubscribed from channel " + channels[0]);
        }

        /// <summary>
        /// Adds to Photon's friend list without removing earlier entries.
        /// </summary>
        public void SetFriendList(List<string> friends)
        {
            _chatClient.AddFriends(friends.ToArray());
        }

        /// <summary>
        /// With refresh on, the friend is sent a REFRESH_FRIENDS_COMMAND whose text is "1".
        /// </summary>
        public void AddFriend(string friend, bool refresh = true) //Adds a friend to the list of chat events.
        {
            _chatClient.AddFriends(new string[] { friend });

            if (refresh)
                RefreshFriends(friend, true);
        }

        /// <summary>
        /// The cached status is removed only when a client exists, while the refresh command is
        /// attempted either way.
        /// </summary>
        public void DeleteFriend(string friend, bool refresh = true)
        {
            if (_chatClient != null)
            {
                _chatClient.RemoveFriends(new string[] { friend });
                if (_friendsStatus != null && _friendsStatus.ContainsKey(friend))
                {
                    _friendsStatus.Remove(friend);
                }
            }

            if (refresh)
                RefreshFriends(friend, false);
        }

        /// <summary>
        /// The local status changes even without a client; for example going from CONNECTED to
        /// PLAYING makes previousStatus CONNECTED and sends 1001 to Photon.
        /// </summary>
        public void SetStatus(int status)
        {
            // The status is only recorded when the new value differs from the current one, so a
            // repeat call keeps the older status.
            if ((int)chatStatus != status)
                previousStatus = (int)chatStatus;
            chatStatus = (ChatStatus)status;
            if (_chatClient != null)
            {
                _chatClient.SetOnlineStatus(status);
            }

        }

        /// <summary>
        /// Returns every friend whose cached status counts as connected.
        /// </summary>
        public List<string> GetFriendsConnected()
        {
            // Friends with no status received yet are not listed.
            var friendsOnline = new List<string>();
            foreach (string friend in _friendsStatus.Keys)
            {
                if (IsConnectedStatus(_friendsStatus[friend]))
                    friendsOnline.Add(friend);
            }
            return friendsOnline;
        }

        /// <summary>
        /// Unknown names and names marked OFFLINE both return OFFLINE.
        /// </summary>
        public ChatStatus GetFriendStatus(string userName)
        {
            if (_friendsStatus.ContainsKey(userName))
            {
                if (_friendsStatus[userName] == ChatStatus.OFFLINE)
                {
                    return ChatStatus.OFFLINE;
                }
                return _friendsStatus[userName];
            }
            else
            {
                return ChatStatus.OFFLINE;
            }

        }

        /// <summary>
        /// The command text tells the receiver the direction: "1" after an add, empty after a
        /// removal.
        /// </summary>
        public void RefreshFriends(string userName, bool isAdded)
        {
            if (userName != null)
                SendPrivateCommand(userName, REFRESH_FRIENDS_COMMAND, isAdded ? "1" : string.Empty);
        }

        /// <summary>
        /// A 0 status becomes OFFLINE (999) before it is cached and passed to listeners; other
        /// values are cast to ChatStatus without checking.
        /// </summary>
        public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
        {
            if (status == 0)
            {
                status = (int)ChatStatus.OFFLINE;
            }
            _friendsStatus[user] = (ChatStatus)status;
            if (onFriendStatusChanged != null)
            {
                onFriendStatusChanged((string)user, (ChatStatus)status);
            }
        }
        #endregion
    }
}
