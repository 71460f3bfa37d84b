/*
 * One row of the arsenal scroller, holding a fixed array of card widgets. The scroller first
 * stores shared row state here (selection, equipped card, click callback, sorting order, scroll
 * rect, drag flag). It then fills each slot with SetCardModel or SetCardStaticModel, which copy
 * that stored state into the widget. Setters called after a fill therefore affect only later
 * fills, except for selection, which RefreshSelection re-applies to widgets already filled.
 * OnDisable hides every widget and drops the references.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.killshow {
    public class ArsenalRowCellView : MonoBehaviour, IEnhancedScrollerCellView {
        public Transform layoutTransform;
        public ArsenalCardWidget[] cardWidgets;

        public string cellIdentifier { get; set; }
        public int cellIndex { get; set; }
        public int dataIndex { get; set; }
        public bool active { get; set; }
        /// <summary>
        /// Set by the scroller after injecting this GameObject. It stays true when the row is
        /// recycled, so injection is not repeated.
        /// </summary>
        public bool isInjected { get; set; }

        private ArsenalCardWidget.OnCardWidgetClick _clickCallback;
        private int _sortingOrder;
        private ScrollRect _scrollRect;
        /// <summary>
        /// Read only while filling a slot. EnableDrag or DisableDrag takes effect on already-filled
        /// widgets only when they are filled again.
        /// </summary>
        private bool _isDragEnabled;

        private CardModel _selectedCardModel;
        private CardModel _alreadyEquippedCardModel;

        public void SetSelectedCardModel (CardModel selectedCardModel) {
            _selectedCardModel = selectedCardModel;
        }

        public void SetAlreadyEquippedCardModel (CardModel alreadyEquippedCardModel) {
            _alreadyEquippedCardModel = alreadyEquippedCardModel;
        }

        public void SetClickCallback (ArsenalCardWidget.OnCardWidgetClick clickCallback) {
            _clickCallback = clickCallback;
        }

        public void SetScrollRect (ScrollRect scrollRect) {
            _scrollRect = scrollRect;
        }

        public void SetSortingOrder (int sortingOrder) {
            _sortingOrder = sortingOrder;
        }

        /// <summary>
        /// The selected card takes priority over the equipped card, so a card that is both shows as
        /// selected. Empty slots are reset to the default look.
        /// </summary>
        public void RefreshSelection () {
            for (int index = 0; index < cardWidgets.Length; index++) {
                ArsenalCardWidget widget = cardWidgets[index];
                if (widget.model != null) {
                    if (widget.model == _selectedCardModel) {
                        widget.ShowAsSelected();
                    } else if (widget.model == _alreadyEquippedCardModel) {
                        widget.ShowAsAlreadyEquipped();
                    } else {
                        widget.ShowAsDefault();
                    }
                } else {
                    widget.ShowAsDefault();
                }
            }
        }

        public void SetCardStaticModel (int widgetIndex, CardStaticModel staticModel) {
            ArsenalCardWidget widget = cardWidgets[widgetIndex];
            // A static-only card clears any card model left from an earlier use of the widget and
            // is always drawn in the default state, with no selection check. Passing null hides
            // the slot, which is how the scroller blanks slots past the end of the list.
            if (staticModel != null) {
                widget.SetCardModel(null);
                widget.SetCardStaticModel(staticModel);
                widget.SetClickCallback(_clickCallback);
                widget.SetSortingOrder(_sortingOrder);
                widget.SetScrollRect(_scrollRect);
                widget.draggableWidget.enabled = _isDragEnabled;
                widget.ShowAsDefault();
                widget.Show();
            } else {
                widget.Hide();
            }
        }

        public void SetCardModel (int widgetIndex, CardModel model) {
            ArsenalCardWidget widget = cardWidgets[widgetIndex];
            if (model != null) {
                widget.SetCardModel(model);
                widget.SetClickCallback(_clickCallback);
                widget.SetSortingOrder(_sortingOrder);
                widget.SetScrollRect(_scrollRect);
                widget.draggableWidget.enabled = _isDragEnabled;
                // Uses the same priority as RefreshSelection: selected first, then equipped, then
                // default.
                if (model == _selectedCardModel) {
                    widget.ShowAsSelected();
                } else if (model == _alreadyEquippedCardModel) {
                    widget.ShowAsAlreadyEquipped();
                } else {
                    widget.ShowAsDefault();
                }
                widget.Show();
            } else {
                widget.Hide();
            }
        }

        public void EnableDrag () {
            _isDragEnabled = true;
        }

        public void DisableDrag () {
            _isDragEnabled = false;
        }

        public void RefreshCellView () {

        }

        /// <summary>
        /// Runs when the row's GameObject is deactivated. The callback and scroll rect must be set
        /// again before the row is next filled. Sorting order and the drag flag are kept.
        /// </summary>
        private void OnDisable () {
            for (int index = 0; index < cardWidgets.Length; index++) {
                ArsenalCardWidget widget = cardWidgets[index];
                widget.Hide();
            }
            _clickCallback = null;
            _scrollRect = null;

            _selectedCardModel = null;
            _alreadyEquippedCardModel = null;
        }
    }
}
