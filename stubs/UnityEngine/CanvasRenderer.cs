// Stand-in for the Unity engine (UnityEngine): CanvasRenderer, which would draw a UI Graphic. It
// draws nothing; it holds the colour and alpha a Graphic's fades leave on it.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;

        public bool cull { get; set; }

        public Color GetColor()
        {
            return m_Color;
        }

        public void SetColor(Color color)
        {
            m_Color = color;
        }

        public float GetAlpha()
        {
            return m_Color.a;
        }

        public void SetAlpha(float alpha)
        {
            m_Color.a = alpha;
        }

        public void Clear()
        {
        }
    }
}
