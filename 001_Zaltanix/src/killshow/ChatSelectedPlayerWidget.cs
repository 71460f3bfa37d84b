/*
 * Shows details of the player who sent a chosen chat message: the nick with its colored tag, the
 * level, and which of two add-friend buttons is visible. SetChatMessage must be called before
 * Show, which reads the message's sender and level. RefreshAddFriendButton can be called again
 * later to update the buttons, and Hide clears the message.
 */
using Zaltanix.Core.Game.Utils;
using zaltanix.core.game.chat;
using zaltanix.ui;
using Zenject;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.killshow
{
    public class ChatSelectedPlayerWidget : MonoBehaviour
    {
        public Image avatarIcon;
        public TextMeshProUGUI statusLabel;
        public Text nameLabel;
        public TextMeshProUGUI levelLabel;
        public BasicButton addFriendButton;
        public BasicButton disabledAddFriendButton;

        [Inject] private ColorLibrary _colorLibrary;
        [Inject( Id = "localplayer" )] private GameDynamicModel _gameDynamicModel;
        
        public ChatMessage chatMessage { get; private set; }
        
        /// <summary>
        /// Shared by all instances; the first Show builds the format from the dark-background nick
        /// color, and later instances reuse it.
        /// </summary>
        private static bool _isStaticInitialized;
        private static Color _nickGreyDarkBackgroundColor;
        private static string _nickGreyFormat;

        public void SetChatMessage( ChatMessage newChatMessage )
        {
            this.chatMessage = newChatMessage;
        }
        
        public void Show()
        {
            gameObject.SetActive( true );

            if ( !_isStaticInitialized )
            {
                _isStaticInitialized = true;
                _nickGreyDarkBackgroundColor = _colorLibrary.GetAssociatedColor( "nickGreyDarkBackground" );
                _nickGreyFormat = "{0}" + "<color=#" + Tools.ColorToHex( _nickGreyDarkBackgroundColor ) + ">" + "#{1}" + "</color>";
            }

            // "Name#1234" fills the format with "Name" and a colored "#1234".
            var splitedName = chatMessage.SenderId.Split( '#' );
            nameLabel.text = string.Format( _nickGreyFormat, splitedName[0], splitedName[1] );
            // The level is shown one higher than stored, so a stored 0 displays as 1.
            levelLabel.text = ( chatMessage.Level + 1 ).ToString();

            statusLabel.gameObject.SetActive( false );

            RefreshAddFriendButton();
        }

        public void RefreshAddFriendButton()
        {
            // Does nothing after Hide has cleared the message.
            if ( this.chatMessage == null )
            {
                return;
            }
            
            // The lookup uses the full SenderId, including the part after '#'. When a friend is
            // found, the disabled button replaces the active one.
            var friend = _gameDynamicModel.friends.GetFriendByNick( this.chatMessage.SenderId );

            if ( friend != null )
            {
                addFriendButton.gameObject.SetActive( false );
                disabledAddFriendButton.gameObject.SetActive( true );
            }
            else
            {
                addFriendButton.gameObject.SetActive( true );
                disabledAddFriendButton.gameObject.SetActive( false );
            }
        }
        
        public void Hide()
        {
            this.chatMessage = null;
            gameObject.SetActive( false );
        }
    }
}
