/*
 * Displays one chat message row in an EnhancedScroller. SetMessage fills in the sender's
 * tag-styled nick, displayed level, text and arena icon, using a cell size supplied by
 * SetCachedData, and clicks are forwarded to a callback. The nick format is built once and shared
 * statically. OnDisable wipes the per-row data, so a recycled cell starts empty.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EnhancedUI.EnhancedScroller;

using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using zaltanix.core.game.chat;
using zaltanix.ui;

using Zenject;

namespace zaltanix.killshow
{
    public class ChatMessageCellView : MonoBehaviour, IEnhancedScrollerCellView
    {
        [Inject] private IAssetProvider _assetProvider;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject] private MenuProvider _menuProvider;
        [Inject] private ColorLibrary _colorLibrary;

        public Image avatar;
        public TextMeshProUGUI levelLabel;
        public Image arenaIcon;
        public Text userNameLabel;
        public Text clanNameLabel;
        public TextMeshProUGUI timeLapsedLabel;
        public Text messageLabel;
        public RectTransform messageFrameTransform;
        public Image selectedAvatarFrame;

        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }
        public  ChatMessage message { get; private set; }

        /// <summary>
        /// Derived from an injected field, so it becomes true as soon as Zenject has injected this
        /// cell.
        /// </summary>
        public bool isInjected
        {
            get
            {
                return _assetProvider != null;
            }
        }
        
        public delegate void OnChatMessageCellView(ChatMessageCellView cellView);

        private static bool _isStaticInitialized;
        private OnChatMessageCellView _clickCallback;
        private ChatMessageCachedData _cachedData;
        private float _previousCellSize;
        private static Color _nickGreyLightBackgroundColor;

        private static string _nickGreyFormat;

        public void SetCachedData(ChatMessageCachedData newCachedData)
        {
            _cachedData = newCachedData;
        }

        public void SetMessage(ChatMessage newMessage)
        {
            // The same reference means nothing needs redrawing. Because OnDisable sets message to
            // null, a re-enabled cell always refreshes, even for the message it showed before.
            if(newMessage == message)
            {
                return;
            }

            // SetCachedData must come first, because Refresh reads _cachedData.cellSize.
            message = newMessage;
            Refresh();
        }

        public void SetClickCallback(OnChatMessageCellView clickCallback)
        {
            _clickCallback = clickCallback;
        }

        private void Refresh()
        {
            if(!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _nickGreyLightBackgroundColor = _colorLibrary.GetAssociatedColor("nickGreyLightBackground");

                _nickGreyFormat = "{0}<color=#" + Tools.ColorToHex(_nickGreyLightBackgroundColor) + ">#{1}</color>";
            }
            
            string[] nickParts = message.SenderId.Split(new []{ '#' });
            userNameLabel.text = string.Format(_nickGreyFormat, nickParts[0], nickParts[1]);
            
            // The level is shown one higher than stored: a stored 0 displays as "1".
            levelLabel.text = (message.Level + 1).ToString();
            messageLabel.text = message.MessageText;
            clanNameLabel.text = string.Empty;

            var arenaStaticModel = _gameStaticModel.GetArenaByElo(message.Elo);
            arenaIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(arenaStaticModel.icon + "_small");

            // The layout is rebuilt immediately only when the cell shrinks, for example from 200
            // to 150; growing or equal sizes skip it. The size is then remembered for the next
            // message.
            if(_previousCellSize > _cachedData.cellSize)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(messageFrameTransform);
            }
            _previousCellSize = _cachedData.cellSize;
            
            // Every new message starts unselected, since the cell may be reused from a selected
            // row.
            Deselect();
        }

        private void OnDisable()
        {
            // Clearing here makes the same-message shortcut in SetMessage miss on reuse. It also
            // drops the callback until the owner sets it again.
            _cachedData = null;
            message = null;
            _clickCallback = null;
        }

        public void RefreshCellView()
        {

        }

        public void OnButtonClick()
        {
            if(_clickCallback != null)
            {
                _clickCallback(this);
            }
        }

        public void Select()
        {
            selectedAvatarFrame.enabled = true;
        }

        public void Deselect()
        {
            if(selectedAvatarFrame != null)
                selectedAvatarFrame.enabled = false;
        }
    }
}
