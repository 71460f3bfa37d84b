// Stand-in for the Unity engine (UnityEngine): Rect, a 2D rectangle from a corner (x, y) and a size.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public static Rect zero
        {
            get { return new Rect(0f, 0f, 0f, 0f); }
        }

        public Vector2 size
        {
            get { return new Vector2(width, height); }
        }

        /// <summary>
        /// Unlike Unity, where xMin is x and xMax is x + width even when width is negative, these
        /// take the smaller and the larger edge. For example, x 10 and width -4 give xMin 6 and
        /// xMax 10 here.
        /// </summary>
        public float xMin
        {
            get { return Math.Min(x, x + width); }
        }

        public float xMax
        {
            get { return Math.Max(x, x + width); }
        }

        public float yMin
        {
            get { return Math.Min(y, y + height); }
        }

        public float yMax
        {
            get { return Math.Max(y, y + height); }
        }

        public bool Equals(Rect other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height);
        }

        public override bool Equals(object other)
        {
            return other is Rect r && Equals(r);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
