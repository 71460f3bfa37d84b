/*
 * Drives one selectable chat-channel tab. It stores its channel id and a click callback. On Show
 * it sets the localized label, and the first time it builds a pair of paused DOTween sequences for
 * the selected and deselected looks, handed over through SetSelectedTween and SetDeselectedTween.
 * Frame and label colors are static, so the first instance shown reads them once from its injected
 * ColorLibrary and every button shares them. SetChannelId and SetClickCallback must run before
 * Show, and Hide drops the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Zaltanix.Core.Game.Utils;

using DG.Tweening;
using Zenject;

namespace zaltanix.killshow
{
    public class ChatChannelButton : RadioButton
    {
        [Inject] private ColorLibrary _colorLibrary;

        public Image frame;
        public GameObject selectedIconObject;

        public string channelId { get; private set; }
        
        private const float TWEEN_DURATION = 0.1f;
        private OnChatChannelButtonClick _clickCallback;
        private bool _isInitialized;

        private static bool _isStaticInitialized;
        private static Color _selectedFrameColor;
        private static Color _deselectedFrameColor;
        private static Color _selectedLabelColor;
        private static Color _deselectedLabelColor;

        public delegate void OnChatChannelButtonClick(ChatChannelButton cellView);

        public void SetClickCallback(OnChatChannelButtonClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetChannelId(string newChannelId)
        {
            channelId = newChannelId;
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
            }

            if(!_isInitialized)
            {
                _isInitialized = true;

                // Built once per instance. The sequences are paused, and SetAutoKill(false) keeps
                // them alive after they complete instead of destroying them after one run.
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
                // Appended after the joined color tweens, so the icon hides only once the 0.1 s
                // fade has finished.
                deselectedTween.AppendCallback(() => { selectedIconObject.SetActive(false); });
                deselectedTween.Pause();
                deselectedTween.SetAutoKill(false);
                SetDeselectedTween(deselectedTween);
            }

            // The key is built from the channel id: id "2" gives "BU_CHAT_CHANNEL_2" in the
            // "BUILDER" table. It runs on every Show, so a changed id is picked up.
            label.text = Language.Get("BU_CHAT_CHANNEL_" + channelId, "BUILDER");
        }

        public void Hide()
        {
            _clickCallback = null;
            gameObject.SetActive(false);
        }

        public void OnButtonClick()
        {
            // Clicking the tab that is already selected does nothing, so the callback fires only
            // when switching to this channel.
            if(isSelected)
            {
                return;
            }

            if(_clickCallback != null)
            {
                _clickCallback(this);
            }
        }
    }
}
