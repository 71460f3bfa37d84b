/*
 * Supplies an EnhancedScroller with cells that each show one skin. Show registers this object as
 * the scroller's delegate, and the scroller then asks it for the cell count, the cell size and
 * each cell view. Cells come from the scroller's recycling pool and are injected through Zenject
 * when they are not marked as injected. Each cell then gets its indices, the stored click callback
 * and the skin at its data index in _skinStaticModels. Hide clears the model, the callback and the
 * skin list.
 */
using System.Collections.Generic;
using zaltanix.injection;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    public class SkinInfosScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        public EnhancedScroller enhancedScroller;
        public SkinInfoCellView skinInfoCellViewPrefab;
        
        [Inject] private GameStaticModel _gameStaticModel;

        private SkinInfoCellView.OnSkinInfoCellView _clickCallback;
        private int _numberOfRows;

        private List<SkinStaticModel> _skinStaticModels = new List<SkinStaticModel>();
        
        public CharacterModel model { get; private set; }
        public void SetModel(CharacterModel newModel)
        {
            model = newModel;
        }
        public void SetClickCallback(SkinInfoCellView.OnSkinInfoCellView clickCallback)
        {
            _clickCallback = clickCallback;
        }
        
        public void Show()
        {
            gameObject.SetActive(true);
            enhancedScroller.Delegate = this;
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
            model = null;
            _clickCallback = null;
            _skinStaticModels.Clear();
        }
        
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _numberOfRows;
        }

        /// <summary>
        /// Every cell has the same size, so the scroller can place cells without asking per item.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return 190.85f;
        }

        public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var cellView = (SkinInfoCellView)scroller.GetCellView(skinInfoCellViewPrefab);
            // InjectGameObject fills the [Inject] fields on the cell's components. It is skipped
            // when the cell reports itself injected or when no container exists.
            if (!cellView.isInjected && InjectionSystem.Zenject != null)
            {
                InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
            }
            cellView.name = "Cell " + dataIndex.ToString();
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;
            cellView.SetClickCallback(_clickCallback);
            
            // dataIndex must be below the list's count, or the indexer throws.
            var skinModel = _skinStaticModels[dataIndex];
            cellView.SetSkinStaticModel(skinModel);
            cellView.SetClickCallback(_clickCallback);

            return cellView;
        }
    }
}
