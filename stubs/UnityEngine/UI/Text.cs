// Stand-in for the Unity engine (UnityEngine.UI): Text, a Graphic that shows a string in a font.
// Nothing is drawn; the preferred size comes from the TextGenerator's estimate.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = "";
        [SerializeField]
        private Font m_Font;
        [SerializeField]
        private int m_FontSize = 14;
        [SerializeField]
        private FontStyle m_FontStyle;
        [SerializeField]
        private TextAnchor m_Alignment;
        [SerializeField]
        private float m_LineSpacing = 1f;
        [SerializeField]
        private bool m_RichText = true;
        [SerializeField]
        private bool m_BestFit;
        [SerializeField]
        private HorizontalWrapMode m_HorizontalOverflow;
        [SerializeField]
        private VerticalWrapMode m_VerticalOverflow;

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

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }

        public bool supportRichText
        {
            get { return m_RichText; }
            set { m_RichText = value; }
        }

        public bool resizeTextForBestFit
        {
            get { return m_BestFit; }
            set { m_BestFit = value; }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set { m_HorizontalOverflow = value; }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return m_VerticalOverflow; }
            set { m_VerticalOverflow = value; }
        }

        public TextGenerator cachedTextGenerator
        {
            get { return m_Generator ?? (m_Generator = new TextGenerator()); }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                font = m_Font,
                fontSize = m_FontSize,
                lineSpacing = m_LineSpacing,
                richText = m_RichText,
                fontStyle = m_FontStyle,
                textAnchor = m_Alignment,
                resizeTextForBestFit = m_BestFit,
                horizontalOverflow = m_HorizontalOverflow,
                verticalOverflow = m_VerticalOverflow,
                generationExtents = extents,
                pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f),
                scaleFactor = 1f
            };
        }

        public virtual float preferredWidth
        {
            get { return cachedTextGenerator.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)); }
        }

        /// <summary>The height of the text wrapped to the rectangle's width.</summary>
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                return cachedTextGenerator.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(width, 0f)));
            }
        }
    }
}
