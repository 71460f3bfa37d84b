// Stand-in for the Unity engine (UnityEngine): Sprite, a rectangle of a texture to draw.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit = 100f;

        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit };
        }

        public Texture2D texture
        {
            get { return m_Texture; }
        }

        public Rect rect
        {
            get { return m_Rect; }
        }

        /// <summary>The pivot in pixels from the rectangle's lower left corner (Create takes it as a fraction).</summary>
        public Vector2 pivot
        {
            get { return new Vector2(m_Pivot.x * m_Rect.width, m_Pivot.y * m_Rect.height); }
        }

        public float pixelsPerUnit
        {
            get { return m_PixelsPerUnit; }
        }
    }
}
