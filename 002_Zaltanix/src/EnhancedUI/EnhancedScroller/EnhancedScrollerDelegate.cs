using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>
    /// A collection of the delegates that may be activated within
    /// the scroller or cell view
    /// </summary>
    /// <param name="scroller">The scroller that is making the callback</param>
    /// <param name="cellIndex">The cell index of the cell view within the scroller's list of active cell views</param>
    /// <param name="dataIndex">The actual data index of the data element behind the cell view</param>
    /// <param name="cellView">The cell view that is raising the event</param>
    /// <param name="tweening">Whether or not the scroller is tweening</param>
    /// <param name="visible">Whether or not the cell view is visible in the scroller</param>
    /// <param name="val">A Vector2 value</param>
    /// <param name="scrollPosition">A float value</param>
    /// <param name="snapPosition">A float value</param>

    /// <summary>
    /// Occurs when a cell view becomes visible.
    /// </summary>
    public delegate void CellViewVisibilityChangedDelegate(IEnhancedScrollerCellView cellView);
    /// <summary>
    /// Occurs before a cell view is recycled.
    /// </summary>
    public delegate void CellViewWillRecycleDelegate(IEnhancedScrollerCellView cellView);
    /// <summary>
    /// Occurs when the scroller has scrolled.
    /// </summary>
    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);
    /// <summary>
    /// Occurs when the scroller has started or stopped scrolling.
    /// </summary>
    public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);
    /// <summary>
    /// Occurs when the scroller has snapped.
    /// </summary>
    public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, IEnhancedScrollerCellView cellView);
    /// <summary>
    /// Occurs when the scrolling style of the scroller is set
    /// to Snap and has started or stopped tweening.
    /// </summary>
    public delegate void ScrollerTweeningChangedDelegate(EnhancedScroller scroller, bool tweening);

    /// <summary>
    /// The contract used by the EnhancedScrollerDelegate
    /// </summary>
    public interface IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Gets the number of cells the scroll rect will be populated with
        /// </summary>
        int GetNumberOfCells(EnhancedScroller scroller);

        /// <summary>
        /// The size of the cell view in the scroller
        /// </summary>
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

        /// <summary>
        /// Called when the scroller needs a cell
        /// </summary>
        IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    /// <summary>
    /// The contract used by cell views for the EnhancedScrollerDelegate
    /// </summary>
    public interface IEnhancedScrollerCellView
    {
        /// <summary>
        /// A string identifier for the type of cell
        /// </summary>
        string cellIdentifier { get; set; }

        /// <summary>
        /// The cell index of the cell in the list of active cell views
        /// </summary>
        int cellIndex { get; set; }

        /// <summary>
        /// The actual data index of the element the cell view is showing
        /// </summary>
        int dataIndex { get; set; }

        /// <summary>
        /// Whether or not the cell view is active within the RecyclableScroller
        /// </summary>
        bool active { get; set; }

        /// <summary>
        /// Refreshes the cell view with its current data
        /// </summary>
        void RefreshCellView();
    }
}
