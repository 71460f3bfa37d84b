/*
 * Lists arsenal cards for the preview UI: owned cards first, then arsenal cards the player does
 * not own, leaving out test cards in both groups. Show rebuilds both lists and the row count, then
 * reloads the scroller. GetCellView maps a row below the owned count to a CardModel and a later
 * row, offset by that count, to a CardStaticModel.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using zaltanix.injection;
using EnhancedUI.EnhancedScroller;

namespace zaltanix.killshow
{
    public class PreviewArsenalScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        public EnhancedScroller enhancedScroller;
        public PreviewCellView cellViewPrefab;

        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;

        [Inject]
        private GameStaticModel _gameStaticModel;

        private List<CardModel> _cardModels;
        private List<CardStaticModel> _cardStaticModels;
        private int _numberOfRows;
        /// <summary>
        /// Scratch set of owned template ids, filled and emptied within each Show.
        /// </summary>
        private HashSet<string> _usedCardTemplateIds = new HashSet<string>();

        private PreviewCellView.OnPreviewCellViewClick _clickCallback;

        public void SetClickCallback(PreviewCellView.OnPreviewCellViewClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            enhancedScroller.Delegate = this;

            // The lists are created once, sized from the counts at the first Show, and are reused
            // by later calls.
            if (_cardModels == null)
            {
                _cardModels = new List<CardModel>(_gameDynamicModel.cards.Count);
                // Capacity is clamped at zero, so a count difference below zero still gives a
                // valid list.
                _cardStaticModels = new List<CardStaticModel>(System.Math.Max(0, _gameStaticModel.arsenal.Count - _gameDynamicModel.cards.Count));
            }

            _cardModels.Clear();
            _cardStaticModels.Clear();

            foreach (CardModel cardModel in _gameDynamicModel.cardWarehouse)
            {
                if (cardModel.staticModel.is_test)
                    continue;

                _cardModels.Add(cardModel);
                // Recorded so the arsenal pass below skips cards already listed as owned.
                _usedCardTemplateIds.Add(cardModel.templateId);
            }

            // Unowned entries are looked up with GetArsenalCard and filtered for is_test, like
            // owned ones.
            foreach (string arsenalCardId in _gameStaticModel.Arsenal)
            {
                if (_usedCardTemplateIds.Contains(arsenalCardId))
                    continue;

                CardStaticModel cardStaticModel = _gameStaticModel.GetArsenalCard(arsenalCardId);

                if (cardStaticModel.is_test)
                    continue;

                _cardStaticModels.Add(cardStaticModel);
            }

            _usedCardTemplateIds.Clear();

            // For example, 3 owned and 5 unowned cards give 8 rows.
            _numberOfRows = _cardModels.Count + _cardStaticModels.Count;

            enhancedScroller.ReloadData();
        }

        public void Hide()
        {
            gameObject.SetActive(false);

            // The lists are null before the first Show, so calling Hide first only deactivates the
            // object.
            if (_cardModels != null)
            {
                _cardModels.Clear();
                _cardStaticModels.Clear();
            }
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _numberOfRows;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return 130f;
        }

        public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            PreviewCellView cellView = scroller.GetCellView(cellViewPrefab) as PreviewCellView;

            // do we need to inject new cell views?
            if (!cellView.isInjected && InjectionSystem.Zenject != null)
            {
                // Injection happens once per pooled view, because the flag stays set across reuse.
                InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
                cellView.isInjected = true;
            }

            cellView.name = "Cell " + dataIndex.ToString();
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;
            // Reset on each reuse, since the cell drops its callback in OnDisable.
            cellView.SetClickCallback(_clickCallback);

            // With 3 owned cards, dataIndex 2 reads _cardModels[2] and dataIndex 4 reads
            // _cardStaticModels[1].
            if (dataIndex < _cardModels.Count)
            {
                CardModel cardModel = _cardModels[dataIndex];
                cellView.SetCardModel(cardModel);
            }
            else
            {
                int modifiedDataIndex = dataIndex - _cardModels.Count;
                CardStaticModel cardStaticModel = _cardStaticModels[modifiedDataIndex];
                cellView.SetCardStaticModel(cardStaticModel);
            }

            cellView.Show();
            return cellView;
        }
    }
}
