/*
 * Feeds an EnhancedScroller with rows of arsenal cards taken from the local player's card
 * warehouse. Show drops test cards and, unless the filter is None, cards of other arsenal types,
 * then computes the row count and reloads the scroller. The scroller then calls back into
 * GetNumberOfCells, GetCellViewSize and GetCellView through this delegate. The selection, equipped
 * card, click callback and sorting order setters must run before Show, because GetCellView copies
 * those values into each row as it is built. Refresh pushes only selection state into rows already
 * on screen, and Hide clears the list and both selections.
 */
using System.Collections.Generic;
using zaltanix.injection;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow {
    public class ArsenalLoadoutScroller : MonoBehaviour, IEnhancedScrollerDelegate {
        public EnhancedScroller enhancedScroller;
        public ArsenalRowCellView cellViewPrefab;

        /// <summary>
        /// Bound with the "localplayer" id, so the warehouse and card count read in Show belong to
        /// the local player's dynamic model.
        /// </summary>
        [Inject (Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject] private GameStaticModel _gameStaticModel;

        /// <summary>
        /// Filtered cards in display order. Row r holds indexes r*W through r*W+W-1, where W is the
        /// number of widgets in one row of the prefab. The list is created on the first Show and
        /// reused afterwards, so Hide expects Show to have run at least once.
        /// </summary>
        private List<CardModel> _cardModels;
        private int _numberOfRows;
        private int _sortingOrder;

        private ArsenalCardWidget.OnCardWidgetClick _clickCallback;
        private CardModel _selectedCardModel;
        private CardModel _alreadyEquippedCardModel;

        /// <summary>
        /// None means no type filter, so every non-test card is listed.
        /// </summary>
        public CardStaticModel.EArsenalType arsenalType { get; private set; }

        public void SetSelectedCardModel (CardModel selectedCardModel) {
            _selectedCardModel = selectedCardModel;
        }

        public void SetAlreadyEquippedCardModel (CardModel alreadyEquippedCardModel) {
            _alreadyEquippedCardModel = alreadyEquippedCardModel;
        }

        public void SetClickCallback (ArsenalCardWidget.OnCardWidgetClick clickCallback) {
            _clickCallback = clickCallback;
        }

        public void SetSortingOrder (int sortingOrder) {
            _sortingOrder = sortingOrder;
        }

        public void SetArsenalTypeFilter (CardStaticModel.EArsenalType newArsenalType) {
            arsenalType = newArsenalType;
        }

        public void Show () {
            gameObject.SetActive(true);

            // Assigned before ReloadData so that the reload asks this component for counts and
            // cells.
            enhancedScroller.Delegate = this;

            // Created once and then only cleared, so the list is reused on later Shows. The
            // player's card count is passed only as the starting capacity.
            if (_cardModels == null) {
                _cardModels = new List<CardModel>(_gameDynamicModel.cards.Count);
            }

            _cardModels.Clear();

            foreach (CardModel cardModel in _gameDynamicModel.cardWarehouse) {
                if (cardModel.staticModel.is_test)
                    continue;

                if (arsenalType != CardStaticModel.EArsenalType.None && cardModel.staticModel.type != arsenalType)
                    continue;

                _cardModels.Add(cardModel);
            }

            // Ceiling division, so a partly filled last row still counts. With 3 widgets per row
            // and 7 cards, (7 + 3 - 1) / 3 = 3 rows, and the third row holds one card. With 0
            // cards the result is 0 rows.
            _numberOfRows = (_cardModels.Count + cellViewPrefab.cardWidgets.Length - 1) / cellViewPrefab.cardWidgets.Length;
            enhancedScroller.ReloadData();
        }

        public void Refresh () {
            // Only rows currently on screen are updated here. Rows scrolled into view later pick
            // up the same values in GetCellView.
            for (int i = 0; i < enhancedScroller.activeCellViews.Count; i++) {
                ArsenalRowCellView cellView = (ArsenalRowCellView) enhancedScroller.activeCellViews[i];
                cellView.SetSelectedCardModel(_selectedCardModel);
                cellView.SetAlreadyEquippedCardModel(_alreadyEquippedCardModel);
                cellView.RefreshSelection();
            }
        }

        public void Hide () {
            gameObject.SetActive(false);

            _cardModels.Clear();
            _selectedCardModel = null;
            _alreadyEquippedCardModel = null;
        }

        public int GetNumberOfCells (EnhancedScroller scroller) {
            return _numberOfRows;
        }

        public float GetCellViewSize (EnhancedScroller scroller, int dataIndex) {
            // Every row has the same fixed height, whatever it holds.
            return 291.3f;
        }

        public IEnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex) {
            // The scroller hands back a recycled or new instance of the row prefab, so every
            // per-row value must be set again below.
            ArsenalRowCellView cellView = (ArsenalRowCellView) scroller.GetCellView(cellViewPrefab);

            // isInjected survives recycling, so each row instance is injected once. Injection is
            // skipped entirely while InjectionSystem.Zenject is null.
            if (!cellView.isInjected && InjectionSystem.Zenject != null) {
                InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
                cellView.isInjected = true;
            }

            cellView.name = "Cell " + dataIndex;
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;
            cellView.SetSelectedCardModel(_selectedCardModel);
            cellView.SetAlreadyEquippedCardModel(_alreadyEquippedCardModel);
            cellView.SetClickCallback(_clickCallback);
            cellView.SetSortingOrder(_sortingOrder);
            cellView.SetScrollRect(enhancedScroller.ScrollRect);
            cellView.EnableDrag();

            for (int index = 0; index < cellView.cardWidgets.Length; index++) {
                // Maps a slot to its card. With 3 widgets per row, row 2 shows cards 6, 7 and 8.
                // Slots past the end of the list are hidden by passing null to SetCardStaticModel.
                int cardIndex = dataIndex * cellViewPrefab.cardWidgets.Length + index;
                if (cardIndex < _cardModels.Count) {
                    CardModel cardModel = _cardModels[cardIndex];
                    cellView.SetCardModel(index, cardModel);
                } else {
                    cellView.SetCardStaticModel(index, null);
                }
            }

            return cellView;
        }
    }

}
