/*
 * Shows the newest message of one chat channel as a small preview and opens the full chat menu
 * when clicked. Show subscribes to chat message events and builds a static nick format once from
 * the color library. It then reads the channel's messages through ChatMessagesScroller's static
 * channel lookup, and each received event repeats that read. OnButtonClick loads the chat menu
 * asynchronously and shows it with this widget's mode; Hide closes that menu and unsubscribes.
 */
using System;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Messaging;
using zaltanix.core.game.chat;
using zaltanix.core.game.chat.events;
using zaltanix.corebase.user;
using zaltanix.killshow.sound;
using zaltanix.ui;
using Zenject;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class ChatPreviewWidget : MonoBehaviour
    {
        public Text nameLabel;
        public Text messageLabel;

        [Inject] private MenuProvider _menuProvider;
        [Inject] private MenuController _menuController;
        [Inject] private IMessageBus _messageBus;
        [Inject] private ChatController _chatController;
        [Inject] private ChatSettings _chatSettings;
        [Inject] private UserController _userController;
        [Inject] private ColorLibrary _colorLibrary;


        /// <summary>
        /// Shared by all instances: the first Show builds the nick format, and later instances
        /// reuse it.
        /// </summary>
        private static bool _isStaticInitialized;
        private static Color _nickGreyLightBackgroundColor;
        /// <summary>
        /// Has two slots: the nick part before '#', and then '#' plus the part after it wrapped in
        /// a rich-text color tag.
        /// </summary>
        private static string _nickGreyFormat;

        private Action<IMessageBusEvent> _onMessageReceiveEvent;


        public ChatMessagesScroller.eChatMenuMode menuMode { get; private set; }

        private ChatMessage _lastMessage;
        private ChatMenu _chatMenu;
        /// <summary>
        /// Cleared in Hide so that a chat menu which finishes loading after Hide is not shown.
        /// </summary>
        private bool _isEnabled;

        public void SetMenuMode( ChatMessagesScroller.eChatMenuMode newMenuMode )
        {
            this.menuMode = newMenuMode;
        }

        public void Show()
        {
            _isEnabled = true;
            gameObject.SetActive( true );
            SubscribeToEvents();

            if ( !_isStaticInitialized )
            {
                _isStaticInitialized = true;
                _nickGreyLightBackgroundColor = _colorLibrary.GetAssociatedColor( "nickGreyLightBackground" );
                _nickGreyFormat = "{0}" + "<color=#" + Tools.ColorToHex( _nickGreyLightBackgroundColor ) + ">" + "#{1}" + "</color>";
            }

            var channelName = ChatMessagesScroller.GetChannelForMode( this._chatController, this._chatSettings, this._userController, this.menuMode );
            var channelMessages = _chatController.GetChannelMessages( channelName );

            // An empty channel leaves _lastMessage null, which makes ShowMessage blank both
            // labels.
            if ( channelMessages.Count > 0 )
            {
                _lastMessage = channelMessages[0].Message as ChatMessage;
            }
            else
            {
                _lastMessage = null;
            }

            ShowMessage();
        }

        /// <summary>
        /// Hides the chat menu opened by this widget, if one is open, and drops the reference.
        /// </summary>
        public void HideMenus()
        {
            if ( _chatMenu != null )
            {
                _chatMenu.Hide();
                _chatMenu = null;
            }
        }

        public void Hide()
        {
            _isEnabled = false;

            HideMenus();

            UnsubscribeToEvents();
            gameObject.SetActive( false );
        }


        public void OnButtonClick()
        {
            SoundData.ClickSound( false );

            // The callback can run after this call returns, so it first checks that the widget is
            // still enabled.
            _menuProvider.GetMenu<ChatMenu>( "ChatMenu", ( menu ) =>
            {
                if ( !_isEnabled )
                {
                    return;
                }

                _chatMenu = menu;

                var sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>( "SideWidgetBar" );

                sideWidgetBar.Hide();

                // Passes this widget's mode on, so the full menu's scroller lists the same channel
                // as the preview.
                menu.chatMessagesScroller.SetMenuMode( this.menuMode );

                _menuController.ShowMainMenu( menu );
            } );
        }
        
        
        private void SubscribeToEvents()
        {
            _onMessageReceiveEvent = ( e ) =>
            {
                // The event is not filtered by channel, so the newest message is read again from
                // this widget's own channel.
                var channelName = ChatMessagesScroller.GetChannelForMode( this._chatController, this._chatSettings, this._userController, this.menuMode );
                var channelMessages = _chatController.GetChannelMessages( channelName );
                _lastMessage = channelMessages.Count > 0 ? channelMessages[0].Message as ChatMessage : null;
                ShowMessage();
            };

            _messageBus.Subscribe<ChatMessageReceivedEvent>( _onMessageReceiveEvent );
        }


        private void UnsubscribeToEvents()
        {
            _messageBus.UnSubscribe<ChatMessageReceivedEvent>( _onMessageReceiveEvent );
            _onMessageReceiveEvent = null;
        }

        private void ShowMessage()
        {
            if ( _lastMessage != null )
            {
                // The SenderId is split at '#': "Name#1234" fills the format with "Name" and
                // "1234".
                var splitedName = _lastMessage.SenderId.Split( '#' );
                nameLabel.text = string.Format( _nickGreyFormat, splitedName[0], splitedName[1] );
                messageLabel.text = _lastMessage.MessageText;
            }
            else
            {
                nameLabel.text = string.Empty;
                messageLabel.text = string.Empty;
            }


        }
    }
}
