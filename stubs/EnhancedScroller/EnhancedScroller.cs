// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller): EnhancedScroller, a scroll list whose
// cells its delegate (the first commit's IEnhancedScrollerDelegate) supplies. ReloadData asks the
// delegate for the number of cells, their sizes and a view for each; the delegate gets its views
// from GetCellView, which reuses a view of the same prefab put aside by the last reload. Nothing is
// drawn, so no cell is off-screen: every cell has a view. The scroll position runs from 0 to the
// sum of the cell sizes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScroller : MonoBehaviour
    {
        public bool snapping;
        public float snapTweenTime = 1f;

        private readonly List<IEnhancedScrollerCellView> m_ActiveCellViews = new List<IEnhancedScrollerCellView>();
        // Views put aside by a reload, with the prefab each was made from.
        private readonly List<KeyValuePair<IEnhancedScrollerCellView, IEnhancedScrollerCellView>> m_Recycled =
            new List<KeyValuePair<IEnhancedScrollerCellView, IEnhancedScrollerCellView>>();
        private readonly Dictionary<IEnhancedScrollerCellView, IEnhancedScrollerCellView> m_PrefabOf =
            new Dictionary<IEnhancedScrollerCellView, IEnhancedScrollerCellView>();
        private float[] m_CellOffsets = new float[0];
        private float m_ContentSize;
        private float m_ScrollPosition;

        public IEnhancedScrollerDelegate Delegate { get; set; }

        /// <summary>The views of the cells, in data order.</summary>
        public List<IEnhancedScrollerCellView> activeCellViews
        {
            get { return m_ActiveCellViews; }
        }

        /// <summary>The data index of the cell the scroller last settled on.</summary>
        public int snapDataIndex { get; private set; }

        public ScrollRect ScrollRect
        {
            get { return GetComponent<ScrollRect>(); }
        }

        public float ScrollPosition
        {
            get { return m_ScrollPosition; }
            set { m_ScrollPosition = Mathf.Clamp(value, 0f, m_ContentSize); }
        }

        /// <summary>Rebuilds the cells from the delegate; the scroll position goes to that fraction of the scroll range (0 first cell, 1 end).</summary>
        public void ReloadData(float scrollPositionFactor = 0f)
        {
            foreach (IEnhancedScrollerCellView view in m_ActiveCellViews)
            {
                view.active = false;
                ((Component)view).gameObject.SetActive(false);
                if (m_PrefabOf.TryGetValue(view, out IEnhancedScrollerCellView prefab))
                {
                    m_Recycled.Add(new KeyValuePair<IEnhancedScrollerCellView, IEnhancedScrollerCellView>(prefab, view));
                }
            }
            m_ActiveCellViews.Clear();
            int count = Delegate == null ? 0 : Delegate.GetNumberOfCells(this);
            m_CellOffsets = new float[count];
            m_ContentSize = 0f;
            for (int i = 0; i < count; i++)
            {
                m_CellOffsets[i] = m_ContentSize;
                m_ContentSize += Delegate.GetCellViewSize(this, i);
            }
            ScrollPosition = scrollPositionFactor * m_ContentSize;
            for (int i = 0; i < count; i++)
            {
                IEnhancedScrollerCellView view = Delegate.GetCellView(this, i, i);
                view.dataIndex = i;
                view.cellIndex = i;
                view.active = true;
                ((Component)view).transform.SetAsLastSibling();
                m_ActiveCellViews.Add(view);
            }
        }

        /// <summary>A view made from cellPrefab under the scroller's content: one put aside by the last reload, or a new copy.</summary>
        public IEnhancedScrollerCellView GetCellView(IEnhancedScrollerCellView cellPrefab)
        {
            IEnhancedScrollerCellView view;
            int index = m_Recycled.FindIndex(pair => ReferenceEquals(pair.Key, cellPrefab));
            if (index >= 0)
            {
                view = m_Recycled[index].Value;
                m_Recycled.RemoveAt(index);
            }
            else
            {
                ScrollRect scrollRect = ScrollRect;
                Transform container = scrollRect != null && scrollRect.content != null ? scrollRect.content : transform;
                view = (IEnhancedScrollerCellView)Instantiate((Component)cellPrefab, container, false);
                m_PrefabOf[view] = cellPrefab;
            }
            ((Component)view).gameObject.SetActive(true);
            return view;
        }

        /// <summary>Scrolls to the start of a cell and settles on it.</summary>
        public void JumpToDataCellIndex(int dataIndex)
        {
            if (m_CellOffsets.Length == 0)
            {
                return;
            }
            dataIndex = Mathf.Clamp(dataIndex, 0, m_CellOffsets.Length - 1);
            ScrollPosition = m_CellOffsets[dataIndex];
            snapDataIndex = dataIndex;
        }

        /// <summary>Destroys every view, shown or put aside; the scroller is empty until the next ReloadData.</summary>
        public void ClearAll()
        {
            foreach (IEnhancedScrollerCellView view in m_PrefabOf.Keys)
            {
                Destroy(((Component)view).gameObject);
            }
            m_ActiveCellViews.Clear();
            m_Recycled.Clear();
            m_PrefabOf.Clear();
            m_CellOffsets = new float[0];
            m_ContentSize = 0f;
            m_ScrollPosition = 0f;
            snapDataIndex = 0;
        }
    }
}
