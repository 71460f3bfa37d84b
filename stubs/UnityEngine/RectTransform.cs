// Stand-in for the Unity engine (UnityEngine): RectTransform, the Transform of a UI object: a
// rectangle placed by anchors (fractions of the parent's rectangle), a pivot and a size. The
// anchored position is read from and written to the local position, so both stay consistent.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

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

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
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

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector3(a.x, a.y, localPosition.z);
            }
            set
            {
                anchoredPosition = value;
                localPosition = new Vector3(localPosition.x, localPosition.y, value.z);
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

        /// <summary>The lower left corner relative to the lower left anchor.</summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 shift = value - offsetMin;
                Vector2 position = anchoredPosition;
                m_SizeDelta -= shift;
                anchoredPosition = position + Scale(shift, Vector2.one - m_Pivot);
            }
        }

        /// <summary>The upper right corner relative to the upper right anchor.</summary>
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 shift = value - offsetMax;
                Vector2 position = anchoredPosition;
                m_SizeDelta += shift;
                anchoredPosition = position + Scale(shift, m_Pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 delta = m_SizeDelta;
            Rect p = ParentRect;
            float parentSize = i == 0 ? p.width : p.height;
            float share = parentSize * (i == 0 ? m_AnchorMax.x - m_AnchorMin.x : m_AnchorMax.y - m_AnchorMin.y);
            if (i == 0)
            {
                delta.x = size - share;
            }
            else
            {
                delta.y = size - share;
            }
            m_SizeDelta = delta;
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

        private static Vector2 Scale(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }
    }
}
