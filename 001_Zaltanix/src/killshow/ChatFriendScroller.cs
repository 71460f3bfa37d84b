/*
 * Feeds the local player's friends into an EnhancedScroller as ChatFriendButton rows and keeps a
 * connected/total counter label. In ALL mode the list is built once per Show with connected
 * friends first, and after that it is only patched as friends are added or removed. In
 * INVITE_PARTY mode it is rebuilt on every update from connected friends not already in the party.
 * Show subscribes to friend-status and friend-refresh events and Hide unsubscribes and clears the
 * list, so the two must be paired. Callbacks, sorting order and mode must be set before Show.
 */
using System.Collections.Generic;

using Zenject;

using UnityEngine;
using TMPro;
using EnhancedUI.EnhancedScroller;

using Zaltanix.Core.Game.Utils;
using zaltanix.core.game.chat;
using zaltanix.coreserver;
using zaltanix.injection;
using zaltanix.ui;
using zaltanix.coreserver.friends;

namespace zaltanix.killshow
{
    public class ChatFriendScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject] private zaltanix.core.game.chat.ChatController _chatController;
        [Inject] private LobbySystem _lobbySystem;
        [Inject] private ChatCommandController _chatCommandController;

        public EnhancedScroller enhancedScroller;
        public ChatFriendButton friendButtonPrefab;
        public TextMeshProUGUI friendAmountLabel;

        private int _sortingOrder;
        private List<Friend> _friends = new List<Friend>();
        private ChatFriendButton.OnChatFriendButtonClick _clickCallback;
        private ChatFriendButton.OnChatFriendButtonClick _removeClickCallback;
        private eMode _mode;

        public enum eMode
        {
            ALL,
            INVITE_PARTY
        }
        
        /// <summary>
        /// True from Show until the first UpdateFriendAmount finishes. It makes that call rebuild
        /// and sort the ALL list from the model.
        /// </summary>
        private bool _isFirstRefresh;
        private int _totalCount;
        private int _connectedCount;

        public void SetClickCallback(ChatFriendButton.OnChatFriendButtonClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetRemoveClickCallback(ChatFriendButton.OnChatFriendButtonClick clickCallback)
        {
            _removeClickCallback = clickCallback;
        }

        public void SetSortingOrder(int sortingOrder)
        {
            _sortingOrder = sortingOrder;
        }

        public void SetMode(eMode newMode)
        {
            _mode = newMode;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            enhancedScroller.Delegate = this;
            _chatController.onFriendStatusChanged += OnFriendStatusChanged;
            
            _chatCommandController.OnRefreshFriendsSuccess += OnRefreshFriendsSuccess;
            _isFirstRefresh = true;
            UpdateFriendAmount();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            _friends.Clear();
            _chatController.onFriendStatusChanged -= OnFriendStatusChanged;
            _chatCommandController.OnRefreshFriendsSuccess -= OnRefreshFriendsSuccess;
        }

        /*
        * Delegate methods...
        */

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _friends.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every row has the same fixed height, so the scroller needs no per-item measurement.
            return 105.19f;
        }
        
        public EnhancedUI.EnhancedScroller.IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // Cells are recycled by the scroller. A new one is injected once when the Zenject
            // container exists; otherwise isInjected stays false and injection is retried the next
            // time the cell is handed out.
            ChatFriendButton cellView = (ChatFriendButton)scroller.GetCellView(friendButtonPrefab);

            if(!cellView.isInjected)
            {
                if(InjectionSystem.Zenject != null)
                {
                    InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
                    cellView.isInjected = true;
                }
            }

            cellView.name = "Cell " + dataIndex.ToString();
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;
            // Callbacks are set before Show because Show uses the delete callback to decide
            // whether to display the delete button.
            cellView.SetClickCallback(_clickCallback);
            cellView.SetDeleteClickCallback(_removeClickCallback);
            
            Friend currentFriend = _friends[dataIndex];
            cellView.SetFriend(currentFriend);

            cellView.Show();

            return cellView;
        }

        /*
        * Listeners...
        */

        public void OnRefreshFriendsSuccess(Friend friendModel, bool isAdded)
        {
            if(friendModel == null)
            {
                return;
            }
            
            if(isAdded)
            {
                // In ALL mode a new friend is appended and the whole list re-sorted, so connected
                // friends stay first.
                _friends.Add(friendModel);
                if(_mode == eMode.ALL)
                {
                    SortFriends();
                }
            }
            else
            {
                // List.Remove drops only the first entry that matches by Equals.
                _friends.Remove(friendModel);
            }

            if(_mode == eMode.ALL)
            {
                enhancedScroller.ReloadData();
            }

            // In INVITE_PARTY mode UpdateFriendAmount clears and rebuilds the list anyway, so the
            // add or remove above only lasts in ALL mode.
            UpdateFriendAmount();
        }

        public void OnFriendStatusChanged(string friendUserName, zaltanix.core.game.chat.ChatController.ChatStatus newStatus)
        {
            Debug.LogError("OnFriendStatusChanged " + friendUserName + " NEW STATUS = " + newStatus);

            // Only visible cells are checked, and the loop stops at the first row whose nick
            // matches. Rows outside the view get their status when they are next handed out
            // through Show.
            int total = enhancedScroller.activeCellViews.Count;
            for(int i = 0; i < total; i++)
            {
                IEnhancedScrollerCellView iCellView = enhancedScroller.activeCellViews[i];
                ChatFriendButton cellView = (ChatFriendButton)iCellView;
                if(cellView.friend != null && cellView.friend.Nick == friendUserName)
                {
                    cellView.RefreshChatStatus();
                    break;
                }
            }

            // The counter is recomputed, but in ALL mode the list is not re-sorted. A friend who
            // comes online keeps their position until the list is next sorted.
            UpdateFriendAmount();
        }
        
        public void UpdateFriendAmount()
        {
            _totalCount = 0;
            _connectedCount = 0;

            if(_isFirstRefresh || _mode != eMode.ALL)
            {
                _friends.Clear();
            }

            // Example: 5 friends with 2 connected sets the label to "2/5". Entries are visited in
            // the collection's enumeration order, so in INVITE_PARTY mode the rows are not sorted.
            foreach(var auxPair in _gameDynamicModel.GetFriends().friends)
            {
                zaltanix.coreserver.friends.Friend friend = auxPair.Value;
                _totalCount++;

                ChatController.ChatStatus chatStatus = _chatController.GetFriendStatus(friend.Nick);
                bool isConnected = ChatController.IsConnectedStatus(chatStatus);

                if(isConnected)
                {
                    _connectedCount++;
                }

                if(_mode == eMode.ALL)
                {
                    if(_isFirstRefresh)
                    {
                        _friends.Add(auxPair.Value);
                    }
                }
                else if(isConnected && _mode == eMode.INVITE_PARTY)
                {
                    // INVITE_PARTY lists only connected friends who are not already in the lobby
                    // party.
                    if(_lobbySystem.model.GetPartyPlayerByNickName(friend.Nick) == null)
                    {
                        _friends.Add(auxPair.Value);
                    }
                }
            }

            friendAmountLabel.text = _connectedCount + "/" + _totalCount;

            if(_isFirstRefresh || _mode != eMode.ALL)
            {
                if(_mode == eMode.ALL)
                {
                    SortFriends();
                }
                enhancedScroller.ReloadData();
            }

            _isFirstRefresh = false;
        }

        private void SortFriends()
        {
            _friends.Sort(delegate(zaltanix.coreserver.friends.Friend x, zaltanix.coreserver.friends.Friend y) {
                ChatController.ChatStatus statusX = _chatController.GetFriendStatus(x.Nick);
                ChatController.ChatStatus statusY = _chatController.GetFriendStatus(y.Nick);

                bool isConnectedX = ChatController.IsConnectedStatus(statusX);
                bool isConnectedY = ChatController.IsConnectedStatus(statusY);

                // Connected friends sort before disconnected ones, and friends in the same group
                // compare as 0. List.Sort is not stable, so order within a group is not preserved.
                if(isConnectedX == isConnectedY)
                {
                    return 0;
                }

                if(isConnectedX)
                {
                    return -1;
                }
                
                return 1;
            });
        }
    }
}
