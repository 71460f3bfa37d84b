// Stand-in for the Unity engine (UnityEngine): SpriteRenderer, the Renderer of a Sprite in the scene.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
