/*
 * Runs the arsenal picker panel. It shows the panel behind a blocking background, hands the
 * scroller the card models of the selected and already-equipped loadout buttons, the click
 * callback and the sorting order, and cycles the arsenal type filter from its filter button. Show
 * and Refresh read .model from both loadout buttons, so SetSelectedLoadoutButton and
 * SetAlreadyEquippedLoadoutButton must be called first. Hide clears both buttons and the callback,
 * so they must be set again before the next Show.
 */
using UnityEngine;

namespace zaltanix.killshow {
    public class ArsenalLoadoutWidget : MonoBehaviour {
        public ArsenalLoadoutScroller arsenalLoadoutScroller;
        public GameObject blockBackground;
        public BasicButton arsenalFilterButton;

        public bool isShown { get; private set; }
        public ArsenalLoadoutButton selectedLoadoutButton { get; private set; }

        private int _sortingOrder;
        private ArsenalLoadoutButton _alreadyEquippedLoadoutButton;
        private ArsenalCardWidget.OnCardWidgetClick _clickCallback;
        private CardStaticModel.EArsenalType _arsenalFilter;

        public void SetClickCallback (ArsenalCardWidget.OnCardWidgetClick clickCallback) {
            _clickCallback = clickCallback;
        }

        public void SetSelectedLoadoutButton (ArsenalLoadoutButton newLoadoutButton) {
            selectedLoadoutButton = newLoadoutButton;
        }

        public void SetAlreadyEquippedLoadoutButton (ArsenalLoadoutButton newLoadoutButton) {
            _alreadyEquippedLoadoutButton = newLoadoutButton;
        }

        public void SetSortingOrder (int sortingOrder) {
            _sortingOrder = sortingOrder;
        }

        public void Show () {
            isShown = true;
            gameObject.SetActive(true);
            blockBackground.SetActive(true);
            // These values are set before SetFilter because SetFilter calls the scroller's Show,
            // which builds rows from them.
            arsenalLoadoutScroller.SetSelectedCardModel(selectedLoadoutButton.model);
            arsenalLoadoutScroller.SetAlreadyEquippedCardModel(_alreadyEquippedLoadoutButton.model);
            arsenalLoadoutScroller.SetClickCallback(_clickCallback);
            arsenalLoadoutScroller.SetSortingOrder(_sortingOrder);
            // Every opening starts unfiltered, whatever filter was last used.
            SetFilter(CardStaticModel.EArsenalType.None);
            selectedLoadoutButton.Select();
            // After the chosen button is selected, the equipped button is deselected if it still
            // shows as selected.
            if (_alreadyEquippedLoadoutButton.isSelected) {
                _alreadyEquippedLoadoutButton.Deselect();
            }
        }

        public void Hide () {
            isShown = false;
            // The null check lets Hide run when nothing was selected, for example before any Show.
            if (selectedLoadoutButton != null) {
                selectedLoadoutButton.Deselect();
            }

            selectedLoadoutButton = null;
            _alreadyEquippedLoadoutButton = null;
            _clickCallback = null;
            gameObject.SetActive(false);
            blockBackground.SetActive(false);
        }

        public void Refresh () {
            arsenalLoadoutScroller.SetSelectedCardModel(selectedLoadoutButton.model);
            arsenalLoadoutScroller.SetAlreadyEquippedCardModel(_alreadyEquippedLoadoutButton.model);
            arsenalLoadoutScroller.Refresh();
        }

        private void SetFilter (CardStaticModel.EArsenalType type) {
            _arsenalFilter = type;
            // The lookup key is "AR_TYPE_" followed by the enum member's name, for example
            // "AR_TYPE_None" when unfiltered.
            arsenalFilterButton.label.text = Language.Get("AR_TYPE_" + _arsenalFilter.ToString(), "ARSENAL");
            arsenalLoadoutScroller.SetArsenalTypeFilter(_arsenalFilter);
            // Each filter change calls the scroller's Show again, which rebuilds the card list and
            // reloads every row.
            arsenalLoadoutScroller.Show();
        }

        public void OnArsenalTypeButtonClick () {
            CardStaticModel.EArsenalType nextType = CardStaticModel.EArsenalType.None;
            // Steps to the next integer value of the enum and wraps to None once that value
            // reaches 3. From value 1 the next filter is 2, and from value 2 it becomes None.
            // Types whose value is 3 or more are never reached from this button.
            int newArsenalTypeIndex = (int)_arsenalFilter + 1;
            int lastArsenalTypeIndex = 3;
            if (newArsenalTypeIndex < lastArsenalTypeIndex) {
                nextType = (CardStaticModel.EArsenalType)newArsenalTypeIndex;
            }
            SetFilter(nextType);
        }
    }
}
