/*
 * Scroll list of action-type cells for the preview UI, acting as its own EnhancedScroller
 * delegate. Show sets the delegate and reloads, and each cell shows the action type whose enum
 * value equals its data index.
 */
using UnityEngine;
using zaltanix.injection;
using EnhancedUI.EnhancedScroller;

namespace zaltanix.killshow
{
    public class PreviewActionsScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        public EnhancedScroller enhancedScroller;
        public PreviewCellView cellViewPrefab;

        private PreviewCellView.OnPreviewCellViewClick _clickCallback;

        public void SetClickCallback(PreviewCellView.OnPreviewCellViewClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            enhancedScroller.Delegate = this;
            enhancedScroller.ReloadData();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Fixed count; GetCellView casts each index from 0 to 18 straight to ActionModel.eType.
        /// </summary>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return 19;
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
                // Recycled views keep isInjected, so injection runs once per view object and is
                // skipped while the container is null.
                InjectionSystem.Zenject.InjectGameObject(cellView.gameObject);
                cellView.isInjected = true;
            }

            cellView.name = "Cell " + dataIndex.ToString();
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;
            // Set again on every reuse because PreviewCellView clears its callback in OnDisable.
            cellView.SetClickCallback(_clickCallback);

            ActionModel.eType actionType = (ActionModel.eType)dataIndex;
            cellView.SetActionType(actionType);

            cellView.Show();
            return cellView;
        }
    }
}
