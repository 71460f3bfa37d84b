/*
 * Acts as one shop category tab: it shows a localized name for its category id and a badge with a
 * count, plays colour fades when selected or deselected, and passes clicks to a callback set by
 * its owner. Show builds the fades once, when it first runs. The fade colours are shared by every
 * instance and read from the first instance shown. Hide drops the callback, so a recycled button
 * cannot call back into an owner that no longer applies.
 */
using zaltanix.ui;
using Zaltanix.Core.Game.Utils;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow {
    public class ShopCategoryButton : RadioButton {

        public delegate void OnShopCategoryButtonClick(ShopCategoryButton cellView);

        public Image frame;

        public GameObject selectedIconObject;

        public GameObject notificationWidget;

        public TextMeshProUGUI notificationLabel;


        public int categoryId { get; private set; }



        /// <summary>
        /// Length in seconds of each colour fade, used for both the select and deselect sequences.
        /// </summary>
        private const float TWEEN_DURATION = 0.1f;

        [Inject]
        private ColorLibrary _colorLibrary;


        private OnShopCategoryButtonClick _clickCallback;

        private bool _isInitialized;

        /// <summary>
        /// Static state is shared across every ShopCategoryButton, so the four colours below are
        /// read from the color library only once per process.
        /// </summary>
        private static bool _isStaticInitialized;

        private static Color _selectedFrameColor;

        private static Color _deselectedFrameColor;

        private static Color _selectedLabelColor;

        private static Color _deselectedLabelColor;


        public void SetClickCallback(OnShopCategoryButtonClick clickCallback) {
            _clickCallback = clickCallback;
        }

        public void SetCategoryId(int newCategoryId) {
            this.categoryId = newCategoryId;
        }

        public void SetNotification(int notificationCount) {
            // A zero or negative count hides the badge. For example, 3 shows the widget with the
            // text "3".
            if (notificationCount > 0) {
                notificationWidget.SetActive(true);
                notificationLabel.text = notificationCount.ToString();
            }
            else {
                notificationWidget.SetActive(false);
            }
        }

        public void Show() {
            gameObject.SetActive(true);

            // This must run before the tween block below, because DOColor receives the Color
            // values when the tween is created; unset colours would be baked into the sequences.
            if (!_isStaticInitialized) {
                _isStaticInitialized = true;
                
                _selectedFrameColor = _colorLibrary.GetAssociatedColor("shopCategoryButtonFrameSelected");
                _deselectedFrameColor = _colorLibrary.GetAssociatedColor("shopCategoryButtonFrameDeselected");
                _selectedLabelColor = _colorLibrary.GetAssociatedColor("shopCategoryButtonLabelSelected");
                _deselectedLabelColor = _colorLibrary.GetAssociatedColor("shopCategoryButtonLabelDeselected");
            }

            if (!_isInitialized) {
                _isInitialized = true;

                //Select tween
                Sequence selectSequence = DOTween.Sequence();
                // The icon is turned on at the start of selection while the frame and label fade
                // together over 0.1 s. In the deselect sequence the icon is turned off only after
                // both fades finish.
                selectSequence.AppendCallback(delegate() {
                    selectedIconObject.SetActive(true);
                });
                selectSequence.Join(frame.DOColor(_selectedFrameColor, TWEEN_DURATION));                
                selectSequence.Join(label.DOColor(_selectedLabelColor, TWEEN_DURATION));
                // The sequences are paused and not auto-killed so they survive being played and
                // can be replayed on each later selection change.
                selectSequence.Pause().SetAutoKill(false);

                SetSelectedTween(selectSequence);

                //Deselect tween
                Sequence deselectSequence = DOTween.Sequence();
                deselectSequence.Append(frame.DOColor(_deselectedFrameColor, TWEEN_DURATION));
                deselectSequence.Join(label.DOColor(_deselectedLabelColor, TWEEN_DURATION));
                deselectSequence.AppendCallback(delegate () {
                    selectedIconObject.SetActive(false);
                });
                deselectSequence.Pause().SetAutoKill(false);

                SetDeselectedTween(deselectSequence);
            }

            // The key is rebuilt on every Show, so a new category id takes effect. For example,
            // categoryId 2 looks up "BU_SHOP_CATEGORY2" in the "BUILDER" table.
            label.text = Language.Get("BU_SHOP_CATEGORY" + categoryId, "BUILDER");
        }
        
        public void Hide() {
            //What a cell view is should never change. It should only be reused as something else when the recyclerview is recycling.
            //Because of that, you MUST set the "callback" to null here, or else you might still have references to the callback to parent objects that
            //are no longer relevant.
            _clickCallback = null;

            gameObject.SetActive(false);
        }


        public void OnButtonClick() {
            // Clicking the tab that is already selected does nothing. After Hide the callback is
            // null, so a click is ignored.
            if (isSelected) {
                return;
            }

            if (_clickCallback != null) {
                _clickCallback(this);
            }
        }

    }

}
