// Stand-in for the Unity engine (UnityEngine): RectTransform, the Transform of a UI object: a
// rectangle placed by anchors (fractions of the parent's rectangle), a pivot and a size. The
// anchored position is read from and written to the local position, so both stay consistent.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField]
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        private RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>The parent's rectangle in its local space, or none (zero) for a root or a child of a plain Transform.</summary>
        private Rect ParentRect
        {
            get { return parent is RectTransform p ? p.rect : Rect.zero; }
        }

        /// <summary>The point of the parent's rectangle the anchored position is measured from.</summary>
        private Vector2 AnchorReference
        {
            get
            {
                Rect p = ParentRect;
                return new Vector2(p.x + p.width * Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                    p.y + p.height * Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference; }
            set
            {
                Vector2 reference = AnchorReference;
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, localPosition.z);
            }
        }

        /// <summary>The rectangle in local space: its size is the anchors' share of the parent's plus sizeDelta; the pivot is at the origin.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta;
                if (parent is RectTransform)
                {
                    Rect p = ParentRect;
                    size += new Vector2(p.width * (m_AnchorMax.x - m_AnchorMin.x), p.height * (m_AnchorMax.y - m_AnchorMin.y));
                }
                else if (GetComponent<Canvas>() != null)
                {
                    size = new Vector2(Screen.width, Screen.height);
                }
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>Bottom left, top left, top right, bottom right, in local space.</summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                return;
            }
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }
    }
}
