/*
 * Builds a scrolling grid of characters for an EnhancedScroller, acting as its delegate. Owned
 * characters from the local player's warehouse come first, then every other catalog character as a
 * static model, each group sorted by ui_order, and the "MAIN_PLAYER" template is left out of both.
 * Show fills the two lists and works out the row count. GetCellView then maps each row index to
 * consecutive slots across both lists. The click callback and sorting order are copied into each
 * cell view only when the scroller produces it, so set them before Show.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using Zenject;
using zaltanix.injection;

namespace zaltanix.killshow
{
    public class CharacterCollectionScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        public EnhancedScroller enhancedScroller;
        public CharacterRowCellView cellViewPrefab;

        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;
        [Inject]
        private GameStaticModel _gameStaticModel;

        private List<CharacterModel> _characterModels;
        private List<CharacterStaticModel> _characterStaticModels;

        private int _numberOfRows;

        /// <summary>
        /// Scratch set, used only inside Show, that holds owned template ids so the catalog pass
        /// skips them. It is cleared at the end of Show so a later Show starts empty.
        /// </summary>
        private HashSet<string> _usedCharacterTemplateIds = new HashSet<string>();
        private int _sortingOrder;
        private CharacterWidget.OnCharacterWidgetClick _clickCallback;

        public void SetClickCallback(CharacterWidget.OnCharacterWidgetClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void SetSortingOrder(int sortingOrder)
        {
            _sortingOrder = sortingOrder;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            enhancedScroller.Delegate = this;

            // Get member characters.
            if (_characterModels == null)
            {
                // The lists are created on the first Show only and reused afterwards. The numbers
                // given are capacity hints; the lists still grow past them.
                _characterModels = new List<CharacterModel>(_gameDynamicModel.characters.Count);
                _characterStaticModels = new List<CharacterStaticModel>(_gameStaticModel.characters.Count - _gameDynamicModel.characters.Count);
            }
            _characterModels.Clear();
            _characterStaticModels.Clear();
            foreach (CharacterModel model in _gameDynamicModel.characterWarehouse)
            {
                // The player's own character is never listed as a collectible.
                if (model.TemplateId == "MAIN_PLAYER") { continue; }
                _characterModels.Add(model);
                // A template owned more than once is recorded once here, but each owned model is
                // still listed.
                _usedCharacterTemplateIds.Add(model.TemplateId);
            }

            // Get all available characters
            foreach (string characterTemplateId in _gameStaticModel.Characters)
            {
                // Continue if character already exists.
                if (_usedCharacterTemplateIds.Contains(characterTemplateId)) { continue; }

                // Ignore this type of character.
                if (characterTemplateId == "MAIN_PLAYER") { continue; }

                // Otherwise, add static model.
                CharacterStaticModel staticModel = (CharacterStaticModel)_gameStaticModel.GetCharacter(characterTemplateId);
                _characterStaticModels.Add(staticModel);
            }

            // Sort
            _characterModels.Sort((x, y) => x.staticModel.ui_order.CompareTo(y.staticModel.ui_order));
            // Owned and catalog characters are sorted separately, so the owned group always stays
            // ahead of the catalog group.
            _characterStaticModels.Sort((x, y) => x.ui_order.CompareTo(y.ui_order));

            // Clear used id cache.
            _usedCharacterTemplateIds.Clear();

            int columnCount = cellViewPrefab.characterWidgets.Length;
            int rowCountNormalization = columnCount - 1;
            // Ceiling division. With 4 columns, 5 owned and 6 catalog characters give (11 + 3) / 4
            // = 3 rows, and the last row has one empty slot. With no characters the result is 0
            // rows.
            _numberOfRows = (_characterModels.Count + _characterStaticModels.Count + rowCountNormalization) / columnCount;

            enhancedScroller.ReloadData();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            _characterModels.Clear();
            _characterStaticModels.Clear();
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _numberOfRows;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every row has the same fixed height.
            return 291.3f;
        }

        public EnhancedUI.EnhancedScroller.IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // Returns a recycled or new instance of the row prefab from the scroller's pool.
            CharacterRowCellView cellView = (CharacterRowCellView)scroller.GetCellView(cellViewPrefab);


            // Inject cell view.
			if (cellView.isInjected == false && InjectionSystem.Zenject != null)
            {
                InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
                cellView.isInjected = true;
            }

            cellView.name = "Cell " + dataIndex.ToString();
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;
            // The callback and sorting order are set on the row before filling slots, because the
            // row copies them into each widget as that widget is filled.
            cellView.SetClickCallback(_clickCallback);
            cellView.SetSortingOrder(_sortingOrder);

            // Uses the prefab's slot count as the column count, which matches the count Show used
            // to work out rows.
            int viewsPerRow = cellViewPrefab.characterWidgets.Length;
            for (int i = 0; i < cellView.characterWidgets.Length; i++)
            {
                // Flat index into owned-then-catalog order. For example, row 2 with 4 columns at
                // slot 1 gives 9. With 7 owned characters that maps to catalog entry 2.
                int index = dataIndex * viewsPerRow + i;
                if (index < _characterModels.Count)
                {
                    CharacterModel model = _characterModels[index];
                    cellView.SetCharacterModel(i, model);
                }
                else
                {
                    int indexWithOffset = index - _characterModels.Count;
                    if (indexWithOffset < _characterStaticModels.Count)
                    {
                        CharacterStaticModel staticModel = _characterStaticModels[indexWithOffset];
                        cellView.SetCharacterStaticModel(i, staticModel);
                    }
                    else
                    {
                        // Slots past the end of both lists are hidden, which covers the trailing
                        // gaps in the last row.
                        cellView.SetCharacterStaticModel(i, null);
                    }
                }
            }

            return cellView;
        }
    }
}
