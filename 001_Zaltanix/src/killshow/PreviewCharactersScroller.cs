/*
 * Lists characters for the preview UI: owned characters first, then the static characters the
 * player does not own, leaving out the MAIN_PLAYER template from both. Show rebuilds the two lists
 * and the row count, then reloads the scroller. GetCellView maps rows below the owned count to a
 * CharacterModel and later rows, offset by that count, to a CharacterStaticModel.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using zaltanix.injection;
using EnhancedUI.EnhancedScroller;

namespace zaltanix.killshow
{
    public class PreviewCharactersScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        public EnhancedScroller enhancedScroller;
        public PreviewCellView cellViewPrefab;

        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;

        [Inject]
        private GameStaticModel _gameStaticModel;

        private List<CharacterModel> _characterModels;
        private List<CharacterStaticModel> _characterStaticModels;
        private int _numberOfRows;
        /// <summary>
        /// Scratch set of owned template ids, emptied at the end of each Show.
        /// </summary>
        private HashSet<string> _usedCharacterTemplateIds = new HashSet<string>();

        private PreviewCellView.OnPreviewCellViewClick _clickCallback;

        public void SetClickCallback(PreviewCellView.OnPreviewCellViewClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            enhancedScroller.Delegate = this;

            // The lists are allocated on the first Show with capacities from the current counts,
            // then reused.
            if (_characterModels == null)
            {
                _characterModels = new List<CharacterModel>(_gameDynamicModel.characters.Count);
                _characterStaticModels = new List<CharacterStaticModel>(_gameStaticModel.characters.Count - _gameDynamicModel.characters.Count);
            }

            _characterModels.Clear();
            _characterStaticModels.Clear();

            foreach (CharacterModel characterModels in _gameDynamicModel.characterWarehouse)
            {
                // MAIN_PLAYER is skipped in both passes, so it never gets a row.
                if(characterModels.TemplateId == "MAIN_PLAYER")
                    continue;
                _characterModels.Add(characterModels);
                // Recorded so the static pass below lists only characters that are not already
                // owned.
                _usedCharacterTemplateIds.Add(characterModels.TemplateId);
            }
            foreach (string characterTemplate in _gameStaticModel.Characters)
            {
                if (_usedCharacterTemplateIds.Contains(characterTemplate))
                    continue;

                if(characterTemplate == "MAIN_PLAYER")
                    continue;

                CharacterStaticModel cardStaticModel = (CharacterStaticModel)_gameStaticModel.GetCharacter(characterTemplate);
                _characterStaticModels.Add(cardStaticModel);
            }

            _usedCharacterTemplateIds.Clear();

            // For example, 2 owned and 4 unowned characters give 6 rows, and row 3 reads
            // _characterStaticModels[1].
            _numberOfRows = _characterModels.Count + _characterStaticModels.Count;

            enhancedScroller.ReloadData();
        }

        public void Hide()
        {
            gameObject.SetActive(false);

            // The lists are null until the first Show, so calling Hide first only deactivates the
            // object.
            if (_characterModels != null)
            {
                _characterModels.Clear();
                _characterStaticModels.Clear();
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
                // Injection runs once per pooled view, because isInjected stays set across reuse.
                // Nothing is injected while the container is null.
                InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
                cellView.isInjected = true;
            }

            cellView.name = "Cell " + dataIndex.ToString();
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;
            // Set on each reuse, since the cell clears its callback when it is disabled.
            cellView.SetClickCallback(_clickCallback);

            if (dataIndex < _characterModels.Count)
            {
                CharacterModel characterModel = _characterModels[dataIndex];
                // SetCharacterModel also fills the static model that PreviewCellView.Show reads
                // for the icon, label and selection.
                cellView.SetCharacterModel(characterModel);
            }
            else
            {
                int modifiedDataIndex = dataIndex - _characterModels.Count;
                CharacterStaticModel characterStaticModel = _characterStaticModels[modifiedDataIndex];
                // Unowned rows carry only a static model, and Show selects such a row only if the
                // local character uses that template.
                cellView.SetCharacterStaticModel(characterStaticModel);
            }

            cellView.Show();
            return cellView;
        }
    }
}
