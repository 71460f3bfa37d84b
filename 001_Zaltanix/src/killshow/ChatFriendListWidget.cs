/*
 * Thin container for the full friend list. It stores the row and remove callbacks and a sorting
 * order. On Show it passes them to its ChatFriendScroller, switches it to ALL mode and shows it;
 * Hide hides the scroller before deactivating itself.
 */
using UnityEngine;
using UnityEngine.UI;

using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using zaltanix.core.game.chat;
using zaltanix.coreserver;
using zaltanix.coreserver.friends;

using EnhancedUI.EnhancedScroller;

using Zenject;

namespace zaltanix.killshow
{
    public class ChatFriendListWidget : MonoBehaviour
    {
        public InputField friendInputField;
        public ChatFriendScroller chatFriendScroller;
        
        private int _sortingOrder;
        private ChatFriendButton.OnChatFriendButtonClick _clickCallback;
        private ChatFriendButton.OnChatFriendButtonClick _removeClickCallback;

        public void SetClickCallback(ChatFriendButton.OnChatFriendButtonClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetRemoveClickCallback(ChatFriendButton.OnChatFriendButtonClick removeClickCallback)
        {
            _removeClickCallback = removeClickCallback;
        }

        public void SetSortingOrder(int newSortingOrder)
        {
            _sortingOrder = newSortingOrder;
        }

        public void Show()
        {
            // The setters only store values, and those values reach the scroller here. They must
            // therefore be called before Show to apply to this showing.
            gameObject.SetActive(true);
            chatFriendScroller.SetClickCallback(_clickCallback);
            chatFriendScroller.SetRemoveClickCallback(_removeClickCallback);
            chatFriendScroller.SetSortingOrder(_sortingOrder);

            chatFriendScroller.SetMode(ChatFriendScroller.eMode.ALL);
            chatFriendScroller.Show();
        }

        public void Hide()
        {
            // Hiding the scroller first lets it clear its list and unsubscribe from the chat
            // events.
            chatFriendScroller.Hide();
            gameObject.SetActive(false);
        }
    }
}
