/*
 * Friend picker that fills a ChatFriendScroller in party-invite mode when it opens, and reports
 * the chosen friend through a callback the caller supplies. The caller sets the callback, and the
 * in animation wires the scroller. A click on a connected friend invokes the callback and hides
 * the menu. The out animation clears the callback before the scroller is hidden at the end.
 */
using zaltanix.coreserver.controllers;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver;
using zaltanix.ui;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Utils;
using ExitGames.Client.Photon;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using zaltanix.coreserver.controllers;

using zaltanix.corebase;


using zaltanix.killshow.sound;

using Zenject;


namespace zaltanix.killshow{
    public class FriendListMenu : KillShowBasicMenu
    {

        
        public delegate void OnFriendListMenuFriendSelected(ChatFriendButton chatFriendButton);

        public ChatFriendScroller chatFriendScroller;

        private OnFriendListMenuFriendSelected _friendSelectedCallback;


        public FriendListMenu()
        {
        }

        public void SetFriendSelectedCallback(OnFriendListMenuFriendSelected newFriendSelectedCallback)
        {
            _friendSelectedCallback = newFriendSelectedCallback;
        }

        public void OnInAnimationStart()
        {
            SoundData.UISound("event:/Sound/UI/ui_popup_open", string.Empty);
            InitFriends();
        }

        public void OnOutAnimationStart()
        {
            _friendSelectedCallback = null;
        }

        public void OnOutAnimationFinish()
        {
            chatFriendScroller.Hide();
        }

        private void InitFriends()
        {
            chatFriendScroller.SetClickCallback(OnFriendButtonClick);
            // Uses this menu's canvas sorting order so the scroller draws in the same layer as the
            // menu.
            chatFriendScroller.SetSortingOrder(canvas.sortingOrder);
            chatFriendScroller.SetMode(ChatFriendScroller.eMode.INVITE_PARTY);
            chatFriendScroller.Show();
        }

        private void OnFriendButtonClick(ChatFriendButton chatFriendButton)
        {
            Debug.LogError("OnFriendButtonClick");

            // Clicks are dropped while the menu is not visible or the friend's chat status is
            // anything but CONNECTED, and the menu then stays open.
            if (!isVisible || chatFriendButton.chatStatus != zaltanix.core.game.chat.ChatController.ChatStatus.CONNECTED)
            {
                return;
            }

            if (_friendSelectedCallback != null)
            {
                _friendSelectedCallback(chatFriendButton);
            }

            Hide();
        }

    }

}
