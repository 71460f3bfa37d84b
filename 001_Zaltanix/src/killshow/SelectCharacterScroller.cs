/*
 * Supplies an EnhancedScroller with rows of character widgets: the player's owned characters
 * first, then every static character template the player does not own, with the main player
 * template left out of both. Show rebuilds both lists and the row count, then reloads the
 * scroller. The scroller calls GetNumberOfCells, GetCellViewSize and GetCellView, which map each
 * row's slots onto a flat index across the two lists. The click callback and sorting order must be
 * set before Show, since GetCellView passes them to every row it fills.
 */
using System.Collections.Generic;
using zaltanix.injection;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    public class SelectCharacterScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        public EnhancedScroller enhancedScroller;
        public SelectCharacterRowCellView cellViewPrefab;
        
        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;
        [Inject]
        private GameStaticModel _gameStaticModel;
        
        public List<CharacterModel> characterModels { get; private set; }
        private List<CharacterStaticModel> _characterStaticModels;
        private HashSet<string> _usedCharacterTemplateIds = new HashSet<string>();

        private int _numberOfRows;
        private int _sortingOrder;
        private SelectCharacterWidget.OnSelectCharacterWidgetClick _clickCallback;


        public void SetClickCallback(SelectCharacterWidget.OnSelectCharacterWidgetClick clickCallback)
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
            // The lists are created on the first Show only and reused afterwards. Hide clears
            // them, so Hide relies on Show having run once.
            if (characterModels == null)
            {
                characterModels = new List<CharacterModel>(_gameDynamicModel.characters.Count);
                _characterStaticModels = new List<CharacterStaticModel>(_gameStaticModel.characters.Count - _gameDynamicModel.characters.Count);
            }
            characterModels.Clear();
            _characterStaticModels.Clear();
            foreach (var characterModel in _gameDynamicModel.characterWarehouse)
            {
                // The main player is never offered in the grid, owned or not.
                if(characterModel.TemplateId == "MAIN_PLAYER") continue;
                characterModels.Add(characterModel);
                // The recorded template ids let the next loop skip templates the player already
                // owns. The set is emptied afterwards so the next Show starts fresh.
                _usedCharacterTemplateIds.Add(characterModel.TemplateId);
            }
            foreach (var staticCharacterTemplateId in _gameStaticModel.Characters)
            {
                if(_usedCharacterTemplateIds.Contains(staticCharacterTemplateId)) continue;
                if(staticCharacterTemplateId == "MAIN_PLAYER") continue;
                var characterStaticModel = (CharacterStaticModel)_gameStaticModel.GetCharacter(staticCharacterTemplateId);
                _characterStaticModels.Add(characterStaticModel);
            }
            _usedCharacterTemplateIds.Clear();
            // Ceiling division by the row width: 7 owned plus 5 unowned with 5 widgets per row
            // gives (12 + 4) / 5 = 3 rows, the last holding 2 characters.
            _numberOfRows = (characterModels.Count + _characterStaticModels.Count + 
                             cellViewPrefab.characterWidgets.Length - 1) / cellViewPrefab.characterWidgets.Length;
            enhancedScroller.ReloadData(0);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            characterModels.Clear();
            _characterStaticModels.Clear();
        }
        
        #region Scroller Delegate

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _numberOfRows;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return 166;
        }
        
        public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // Views come from the scroller's recycling pool, so each one is injected at most once,
            // tracked by isInjected, and skipped while no Zenject container is present.
            var cellView = (SelectCharacterRowCellView) scroller.GetCellView(cellViewPrefab);
            if(!cellView.isInjected && InjectionSystem.Zenject != null)
            {
                InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
                cellView.isInjected = true;
            }
            cellView.name = "Cell " + dataIndex;
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;
            cellView.SetClickCallback(_clickCallback);
            cellView.SetSortingOrder(_sortingOrder);
            for (var i = 0; i < cellView.characterWidgets.Length; i++)
            {
                // Flat index example with 5 widgets per row, 7 owned and 5 unowned: row 1 slot 3
                // gives 8, which is past the owned list and maps to unowned index 1. Row 2 slot 2
                // gives 12, past both lists, so that widget is hidden.
                var characterModelIndex = (dataIndex * cellViewPrefab.characterWidgets.Length) + i;
                if (characterModelIndex < characterModels.Count)
                {
                    var characterModel = characterModels[characterModelIndex];
                    cellView.SetCharacterModel(i, characterModel);
                }
                else
                {
                    var staticModelIndex = characterModelIndex - characterModels.Count;
                    if (staticModelIndex < _characterStaticModels.Count)
                    {
                        var staticModel = _characterStaticModels[staticModelIndex];
                        cellView.SetCharacterStaticModel(i, staticModel);
                    }
                    else
                    {
                        cellView.SetCharacterStaticModel(i, null);
                    }
                }
            }

            return cellView;
        }
        #endregion
    }
}
