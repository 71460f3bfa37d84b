// Stand-in for the Unity engine (UnityEngine.UI): ScrollRect, a viewport over a larger content
// rectangle. The normalized position is computed from the two rectangles (0 at the content's
// left/bottom edge, 1 at its right/top edge); setting it or dragging moves the content. Nothing
// moves on its own (no inertia or elastic motion).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private RectTransform m_Viewport;
        [SerializeField]
        private bool m_Horizontal = true;
        [SerializeField]
        private bool m_Vertical = true;

        private readonly Vector3[] m_Corners = new Vector3[4];

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        private RectTransform ViewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        /// <summary>The content's lower and upper edge on the axis, in the view's local space.</summary>
        private void ContentEdges(int axis, out float min, out float max)
        {
            m_Content.GetWorldCorners(m_Corners);
            Vector3 a = ViewRect.InverseTransformPoint(m_Corners[0]);
            Vector3 b = ViewRect.InverseTransformPoint(m_Corners[2]);
            min = Mathf.Min(axis == 0 ? a.x : a.y, axis == 0 ? b.x : b.y);
            max = Mathf.Max(axis == 0 ? a.x : a.y, axis == 0 ? b.x : b.y);
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
            {
                return 0f;
            }
            Rect view = ViewRect.rect;
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            float viewSize = axis == 0 ? view.width : view.height;
            ContentEdges(axis, out float min, out float max);
            float hidden = max - min - viewSize;
            if (hidden <= 0f)
            {
                return viewMin > min ? 1f : 0f;
            }
            return (viewMin - min) / hidden;
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
            {
                return;
            }
            Rect view = ViewRect.rect;
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            float viewSize = axis == 0 ? view.width : view.height;
            ContentEdges(axis, out float min, out float max);
            float hidden = max - min - viewSize;
            float shift = viewMin - value * hidden - min;
            if (Mathf.Abs(shift) > 0.01f)
            {
                MoveContent(axis == 0 ? new Vector2(shift, 0f) : new Vector2(0f, shift));
            }
        }

        private void MoveContent(Vector2 delta)
        {
            m_Content.anchoredPosition += delta;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        /// <summary>Moves the content by the drag's delta on the enabled axes.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Content != null && IsActive())
            {
                MoveContent(new Vector2(m_Horizontal ? eventData.delta.x : 0f, m_Vertical ? eventData.delta.y : 0f));
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
