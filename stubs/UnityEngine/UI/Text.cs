// Stand-in for the Unity engine (UnityEngine.UI): Text, a Graphic that shows a string. Nothing is
// drawn; the layout settings feed the TextGenerator's estimate.
namespace UnityEngine.UI
{
    /// <summary>
    /// Its generation settings carry only font size, line spacing, wrap mode and extents, unlike
    /// Unity's, which also fill in font, alignment and style.
    /// </summary>
    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = "";
        [SerializeField]
        private int m_FontSize = 14;
        [SerializeField]
        private float m_LineSpacing = 1f;
        [SerializeField]
        private HorizontalWrapMode m_HorizontalOverflow;

        private TextGenerator m_Generator;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                SetVerticesDirty();
            }
        }

        public TextGenerator cachedTextGenerator
        {
            get { return m_Generator ?? (m_Generator = new TextGenerator()); }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                fontSize = m_FontSize,
                lineSpacing = m_LineSpacing,
                horizontalOverflow = m_HorizontalOverflow,
                generationExtents = extents
            };
        }
    }
}
