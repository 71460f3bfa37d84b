using System;
using System.Collections.Generic;
using zaltanix.core.game.chat;
using zaltanix.core.game.chat.events;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.friends;
using zaltanix.json;
using zaltanix.ui;
using zaltanix.coreserver.controllers;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Acts on the chat's private commands. A friend who added or removed the player makes it
    /// refresh its friends. The party commands keep the lobby's party list: the host invites
    /// friends, and when one accepts, the host tells it of the other members and them of it; a
    /// rejected invite is a kick for the others; who leaves tells every member, and when the host
    /// leaves, the party is over. A command's text is the friend it tells of, or empty when that is
    /// its sender. Every party command then reaches onCommandReceived with the party's model of the
    /// player it concerns (for an invite, its sender).
    /// </summary>
    public class ChatCommandController : IInitializable, IDisposable
    {
        public enum ChatCommandType
        {
            REFRESH_FRIENDS = ChatController.REFRESH_FRIENDS_COMMAND,
            NEW_PARTY_INVITE,
            PARTY_INVITE_ACCEPT,
            PARTY_INVITE_REJECT,
            PARTY_LEAVE,
            PARTY_KICK_PLAYER,
            PARTY_ADD_INVITED_PLAYER_INFO,
            PARTY_ADD_CONFIRMED_PLAYER_INFO,
            PARTY_CONFIRM_PLAYER
        }

        //BEGIN INJECTS
        [Inject]
        private ChatController _chatController;
        [Inject]
        private LobbySystem _lobbySystem;
        [Inject]
        private FriendsSystem _friendsSystem;
        [Inject]
        private UserController _userController;
        [Inject]
        private IJsonSystem _json;
        [Inject]
        private IMessageBusGlobalSubscriber _messageBus;
        [Inject(Id = "localplayer")]
        private IGameDynamicModel _gameDynamicModel;
        [Inject]
        private MenuProvider _menuProvider;
        [Inject]
        private ServerTimeController _serverTimeController;
        //END INJECTS

        /// <summary>
        /// How long the invited player has to answer in the invite pop-up.
        /// </summary>
        public const int INVITE_SECONDS = 30;

        public Action<PartyPlayerModel, ChatCommandType> onCommandReceived;
        /// <summary>
        /// After a friend's add or removal: the friend (null when the add is still a request) and
        /// whether it was added.
        /// </summary>
        public Action<Friend, bool> OnRefreshFriendsSuccess;

        private Action<IMessageBusEvent> _onChatCommand;

        public void Initialize()
        {
            _onChatCommand = e => OnChatCommand((ChatCommandReceivedEvent)e);
            _messageBus.Subscribe<ChatCommandReceivedEvent>(_onChatCommand);
        }

        public void Dispose()
        {
            _messageBus.UnSubscribe<ChatCommandReceivedEvent>(_onChatCommand);
        }

        #region Party actions
        public void SendPartyInvite(PartyPlayerModel partyPlayerModel)
        {
            foreach (PartyPlayerModel member in JoinedMembers())
            {
                Send(member, ChatCommandType.PARTY_ADD_INVITED_PLAYER_INFO, partyPlayerModel);
            }
            _lobbySystem.model.partyPlayers.Add(partyPlayerModel);
            Send(partyPlayerModel, ChatCommandType.NEW_PARTY_INVITE, null);
            _chatController.SetStatus((int)ChatController.ChatStatus.IN_PARTY);
        }

        public void AcceptPartyInvite(PartyPlayerModel senderPlayerModel)
        {
            senderPlayerModel.isPartyHost = true;
            senderPlayerModel.isJoinConfirmed = true;
            _lobbySystem.model.partyPlayers.Add(senderPlayerModel);
            Send(senderPlayerModel, ChatCommandType.PARTY_INVITE_ACCEPT, null);
            _chatController.SetStatus((int)ChatController.ChatStatus.IN_PARTY);
        }

        public void RejectPartyInvite(PartyPlayerModel senderPlayerModel)
        {
            Send(senderPlayerModel, ChatCommandType.PARTY_INVITE_REJECT, null);
        }

        public void LeaveParty()
        {
            LobbyModel lobbyModel = _lobbySystem.model;
            foreach (PartyPlayerModel member in lobbyModel.partyPlayers)
            {
                Send(member, ChatCommandType.PARTY_LEAVE, null);
            }
            lobbyModel.partyPlayers.Clear();
            _chatController.SetStatus((int)ChatController.ChatStatus.CONNECTED);
        }
        #endregion

        private void Send(PartyPlayerModel receiver, ChatCommandType commandType, PartyPlayerModel subject)
        {
            string text = subject == null ? string.Empty : _json.SerializeObject(subject.friendModel);
            _chatController.SendPrivateCommand(receiver.friendModel.Nick, (int)commandType, text);
        }

        /// <summary>
        /// Only who has joined hears of the party; an invited player learns of it on accepting.
        /// </summary>
        private List<PartyPlayerModel> JoinedMembers()
        {
            return _lobbySystem.model.partyPlayers.FindAll(member => member.isJoinConfirmed);
        }

        private void ShowInvite(PartyPlayerModel senderPlayerModel)
        {
            var invite = new PartyInviteModel(senderPlayerModel, ChatCommandType.NEW_PARTY_INVITE, _serverTimeController.GetServerTime().AddSeconds(INVITE_SECONDS));
            _menuProvider.GetMenu<PartyInviteNotificationMenu>("PartyInviteNotificationMenu", menu =>
            {
                menu.SetPartyInviteModel(invite);
                menu.Show();
            });
        }

        private Friend FindFriend(string nick)
        {
            return _gameDynamicModel.GetFriends().GetFriendByNick(nick);
        }

        private void OnChatCommand(ChatCommandReceivedEvent chatCommand)
        {
            // The chat hands a sender its own private messages back.
            if (chatCommand.Sender == _userController.GetNick())
            {
                return;
            }

            IChatMessage message = chatCommand.Message;
            var commandType = (ChatCommandType)message.CommandValue;
            if (commandType == ChatCommandType.REFRESH_FRIENDS)
            {
                // ChatController.RefreshFriends marks an add with the text "1".
                RefreshFriends(chatCommand.Sender, message.MessageText == "1");
                return;
            }

            Friend subject = string.IsNullOrEmpty(message.MessageText) ? null : _json.DeserializeObject<Friend>(message.MessageText);
            string subjectNick = subject == null ? chatCommand.Sender : subject.Nick;
            LobbyModel lobbyModel = _lobbySystem.model;
            PartyPlayerModel partyPlayerModel = lobbyModel.GetPartyPlayerByNickName(subjectNick);

            switch (commandType)
            {
                case ChatCommandType.NEW_PARTY_INVITE:
                    partyPlayerModel = new PartyPlayerModel(message, FindFriend(chatCommand.Sender));
                    ShowInvite(partyPlayerModel);
                    break;
                case ChatCommandType.PARTY_ADD_INVITED_PLAYER_INFO:
                case ChatCommandType.PARTY_ADD_CONFIRMED_PLAYER_INFO:
                    partyPlayerModel = new PartyPlayerModel(message, FindFriend(subjectNick) ?? subject);
                    partyPlayerModel.isJoinConfirmed = commandType == ChatCommandType.PARTY_ADD_CONFIRMED_PLAYER_INFO;
                    lobbyModel.partyPlayers.Add(partyPlayerModel);
                    break;
                case ChatCommandType.PARTY_INVITE_ACCEPT:
                    if (partyPlayerModel == null)
                    {
                        return;
                    }
                    OnInviteAccepted(partyPlayerModel);
                    break;
                case ChatCommandType.PARTY_CONFIRM_PLAYER:
                    if (partyPlayerModel == null)
                    {
                        return;
                    }
                    partyPlayerModel.isJoinConfirmed = true;
                    break;
                case ChatCommandType.PARTY_INVITE_REJECT:
                case ChatCommandType.PARTY_KICK_PLAYER:
                case ChatCommandType.PARTY_LEAVE:
                    if (partyPlayerModel == null)
                    {
                        return;
                    }
                    RemovePartyPlayer(partyPlayerModel, commandType);
                    break;
            }

            if (onCommandReceived != null)
            {
                onCommandReceived(partyPlayerModel, commandType);
            }
        }

        /// <summary>
        /// The host tells the new member of the others, and the others of it.
        /// </summary>
        private void OnInviteAccepted(PartyPlayerModel newPlayerModel)
        {
            foreach (PartyPlayerModel member in _lobbySystem.model.partyPlayers)
            {
                if (member != newPlayerModel)
                {
                    Send(newPlayerModel, member.isJoinConfirmed ? ChatCommandType.PARTY_ADD_CONFIRMED_PLAYER_INFO : ChatCommandType.PARTY_ADD_INVITED_PLAYER_INFO, member);
                }
            }
            foreach (PartyPlayerModel member in JoinedMembers())
            {
                Send(member, ChatCommandType.PARTY_CONFIRM_PLAYER, newPlayerModel);
            }
            newPlayerModel.isJoinConfirmed = true;
        }

        private void RemovePartyPlayer(PartyPlayerModel partyPlayerModel, ChatCommandType commandType)
        {
            LobbyModel lobbyModel = _lobbySystem.model;
            if (partyPlayerModel.isPartyHost)
            {
                lobbyModel.partyPlayers.Clear();
            }
            else
            {
                lobbyModel.partyPlayers.Remove(partyPlayerModel);
            }

            if (commandType == ChatCommandType.PARTY_INVITE_REJECT)
            {
                foreach (PartyPlayerModel member in JoinedMembers())
                {
                    Send(member, ChatCommandType.PARTY_KICK_PLAYER, partyPlayerModel);
                }
            }

            if (lobbyModel.partyPlayers.Count == 0)
            {
                _chatController.SetStatus((int)ChatController.ChatStatus.CONNECTED);
            }
        }

        /// <summary>
        /// The friend removed is the one the lists held before the refresh replaced them.
        /// </summary>
        private void RefreshFriends(string userName, bool isAdded)
        {
            Friend removedFriend = FindFriend(userName);
            _friendsSystem.RefreshFriends(() =>
            {
                if (isAdded)
                {
                    _chatController.AddFriend(userName, false);
                }
                else
                {
                    _chatController.DeleteFriend(userName, false);
                }

                if (OnRefreshFriendsSuccess != null)
                {
                    OnRefreshFriendsSuccess(isAdded ? FindFriend(userName) : removedFriend, isAdded);
                }
            }, null);
        }
    }
}
