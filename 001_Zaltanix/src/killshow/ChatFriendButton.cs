/*
 * Renders one recyclable friend row inside an EnhancedScroller. On Show it fills the tag-styled
 * nick, avatar, arena icon and chat status for the Friend set through SetFriend, then resets the
 * row to its deselected look. Like the channel button, it caches shared colors statically on first
 * Show and builds paused select and deselect DOTween sequences once per instance. Row clicks and
 * delete requests go out through two callbacks that the owning scroller sets before each Show and
 * that Hide clears; deletion first passes through a confirmation popup.
 */
using Zenject;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EnhancedUI.EnhancedScroller;

using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.core.game.chat;
using zaltanix.ui;

using DG.Tweening;
using zaltanix.coreserver;
using zaltanix.coreserver.friends;
using UnityEngine.Events;

namespace zaltanix.killshow
{
    public class ChatFriendButton : RadioButton, IEnhancedScrollerCellView
    {
        [Inject] private ColorLibrary _colorLibrary;
        [Inject] private IAssetProvider _assetProvider;
        [Inject] private zaltanix.core.game.chat.ChatController _chatController;
        [Inject] private MenuProvider _menuProvider;
        [Inject] private GameStaticModel _gameStaticModel;

        public Image frame;
        public GameObject selectedIconObject;
        public Image avatarIcon;
        public Image arenaIcon;
        public TextMeshProUGUI status;
        public Text nameLabel;
        public BasicButton deleteButton;
        public Friend friend;

        /// <summary>
        /// Cell bookkeeping required by IEnhancedScrollerCellView. cellIndex, dataIndex and
        /// isInjected are written by the scroller that hands out this cell.
        /// </summary>
        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }
        public bool isInjected { get; set; }

        public ChatController.ChatStatus chatStatus { get; private set; }

        private const float TWEEN_DURATION = 0.1f;
        private OnChatFriendButtonClick _clickCallback;
        private OnChatFriendButtonClick _deleteClickCallback;
        private bool _isInitialized;

        private static bool _isStaticInitialized;
        private static Color _selectedFrameColor;
        private static Color _deselectedFrameColor;
        private static Color _selectedLabelColor;
        private static Color _deselectedLabelColor;
        private static Color _friendOnLineColor;
        private static Color _friendOffLineColor;
        private static Color _friendInPartyColor;
        private static Color _friendPlayingColor;
        private static Color _nickGreyDarkBackgroundColor;

        private static string _nickGreyFormat;

        public delegate void OnChatFriendButtonClick(ChatFriendButton cellView);

        public void SetClickCallback(OnChatFriendButtonClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetDeleteClickCallback(OnChatFriendButtonClick deleteClickCallback)
        {
            _deleteClickCallback = deleteClickCallback;
        }

        public void SetFriend(Friend newFriend)
        {
            friend = newFriend;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            if(!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _selectedFrameColor = _colorLibrary.GetAssociatedColor("chatChannelButtonFrameSelected");
                _deselectedFrameColor = _colorLibrary.GetAssociatedColor("chatChannelButtonFrameDeselected");
                _selectedLabelColor = _colorLibrary.GetAssociatedColor("chatChannelButtonLabelSelected");
                _deselectedLabelColor = _colorLibrary.GetAssociatedColor("chatChannelButtonLabelDeselected");
                _friendOnLineColor = _colorLibrary.GetAssociatedColor("chatFriendOnLine");
                _friendOffLineColor = _colorLibrary.GetAssociatedColor("chatFriendOffLine");
                _friendInPartyColor = _colorLibrary.GetAssociatedColor("chatFriendInParty");
                _friendPlayingColor = _colorLibrary.GetAssociatedColor("chatFriendPlaying");
                _nickGreyDarkBackgroundColor = _colorLibrary.GetAssociatedColor("nickGreyDarkBackground");

                // Rich-text template that greys the tag part of a nick. "{0}" receives the name
                // and "{1}" the part after '#', and that part is wrapped in a color tag built from
                // the library color's hex value.
                _nickGreyFormat = "{0}<color=#" + Tools.ColorToHex(_nickGreyDarkBackgroundColor) + ">#{1}</color>";
            }

            if(!_isInitialized)
            {
                _isInitialized = true;

                Sequence selectedTween = DOTween.Sequence();
                selectedTween.AppendCallback(() => { selectedIconObject.SetActive(true); });
                selectedTween.Join(frame.DOColor(_selectedFrameColor, TWEEN_DURATION));
                selectedTween.Join(label.DOColor(_selectedLabelColor, TWEEN_DURATION));
                selectedTween.Pause();
                selectedTween.SetAutoKill(false);
                SetSelectedTween(selectedTween);

                Sequence deselectedTween = DOTween.Sequence();
                deselectedTween.Append(frame.DOColor(_deselectedFrameColor, TWEEN_DURATION));
                deselectedTween.Join(label.DOColor(_deselectedLabelColor, TWEEN_DURATION));
                deselectedTween.AppendCallback(() => { selectedIconObject.SetActive(false); });
                deselectedTween.Pause();
                deselectedTween.SetAutoKill(false);
                SetDeselectedTween(deselectedTween);
            }

            // Nick must contain '#'. "Name#1234" splits into "Name" and "1234" and is shown as
            // Name followed by a grey "#1234"; anything after a second '#' is dropped.
            string[] nickParts = friend.Nick.Split(new []{ '#' });
            nameLabel.text = string.Format(_nickGreyFormat, nickParts[0], nickParts[1]);
            avatarIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(friend.Avatar);

            var arenaStaticModel = _gameStaticModel.GetArenaByElo(friend.elo);
            // The arena is chosen from the friend's elo, and its small sprite is looked up by the
            // arena's icon name plus "_small".
            arenaIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(arenaStaticModel.icon + "_small");

            RefreshChatStatus();
            // Cells are reused across rows, so every Show sets the deselected colors directly,
            // without the tween.
            ShowDeselected();

            // The delete button appears only when a delete callback was set before Show, so the
            // same prefab serves lists with and without removal.
            if(_deleteClickCallback != null)
            {
                deleteButton.gameObject.SetActive(true);
            }
            else
            {
                deleteButton.gameObject.SetActive(false);
            }
        }

        public void Hide()
        {
            // Clearing the callbacks and friend means a recycled cell cannot fire for, or show,
            // its previous row until the scroller sets them again.
            _clickCallback = null;
            _deleteClickCallback = null;
            friend = null;
            gameObject.SetActive(false);
        }

        public void OnButtonClick()
        {
            // Selecting a row that is already selected is ignored; the callback fires only for a
            // new selection.
            if(isSelected)
            {
                return;
            }

            if(_clickCallback != null)
            {
                _clickCallback(this);
            }
        }

        public void OnDeleteButtonClick()
        {
            ConfirmationPopup confirmationPopup = _menuProvider.GetMenuNow<ConfirmationPopup>("ConfirmationPopup");

            confirmationPopup.SetTitleText(Language.Get("BU_CONFIRM_QUIT_TITLE", "BUILDER"));

            string description = Language.Get("BU_FRIEND_DELETE_DESCRIPTION", "BUILDER");
            // The localized text is used as a format string, with the full nick, tag included, as
            // {0}.
            description = string.Format(description, friend.Nick);
            confirmationPopup.SetDescriptionText(description);

            confirmationPopup.SetAcceptButtonText(Language.Get("BU_YES", "BUILDER"));
            // The callback is read when Accept is pressed, not when the popup opens. If Hide has
            // cleared it in between, accepting does nothing.
            confirmationPopup.SetAcceptButtonCallback(() => {
                if(_deleteClickCallback != null)
                {
                    _deleteClickCallback(this);
                }
            });
            confirmationPopup.SetCancelButtonText(Language.Get("BU_CANCEL", "BUILDER"));
            confirmationPopup.SetCancelButtonCallback(null);

            confirmationPopup.SetCancelAsNativeBackButton();

            confirmationPopup.Show();
        }

        public void RefreshCellView()
        {
            
        }

        /// <summary>
        /// Sets the selected look instantly, with no tween. It colors nameLabel, whereas the
        /// sequences built in Show animate the inherited label.
        /// </summary>
        public void ShowSelected()
        {
            selectedIconObject.SetActive(true);
            frame.color = _selectedFrameColor;
            nameLabel.color = _selectedLabelColor;
        }

        public void ShowDeselected()
        {
            selectedIconObject.SetActive(false);
            frame.color = _deselectedFrameColor;
            nameLabel.color = _deselectedLabelColor;
        }

        public void RefreshChatStatus()
        {
            // Asks the controller for the status by full nick on every call, so friend must
            // already be set; the switch below picks the matching text and color.
            chatStatus = _chatController.GetFriendStatus(friend.Nick);

            // IN_PARTY is shown as "in party" and PLAYING as "playing"; any other status,
            // including unknown ones, is shown as offline.
            switch(chatStatus)
            {
                case ChatController.ChatStatus.CONNECTED:
                    ShowOnLine();
                break;
                case ChatController.ChatStatus.IN_PARTY:
                    ShowInParty();
                break;
                case ChatController.ChatStatus.PLAYING:
                    ShowPlaying();
                break;
                default:
                    ShowOffLine();
                break;
            }
        }

        public void ShowPlaying()
        {
            status.text = Language.Get("BU_FRIEND_PLAYING", "BUILDER");
            status.color = _friendPlayingColor;
        }
        
        public void ShowInParty()
        {
            status.text = Language.Get("BU_FRIEND_IN_PARTY", "BUILDER");
            status.color = _friendInPartyColor;
        }

        public void ShowOnLine()
        {
            status.text = Language.Get("BU_FRIEND_ONLINE", "BUILDER");
            status.color = _friendOnLineColor;
        }

        public void ShowOffLine()
        {
            status.text = Language.Get("BU_FRIEND_OFFLINE", "BUILDER");
            status.color = _friendOffLineColor;
        }
    }
}
