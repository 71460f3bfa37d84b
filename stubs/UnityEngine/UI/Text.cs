// Stand-in for the Unity engine (UnityEngine.UI): Text, a Graphic that shows a string in a font.
// Nothing is laid out; the preferred size is an estimate from the font size and the longest line.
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

        /// <summary>About half the font size per character of the longest line.</summary>
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                return longest * m_FontSize * 0.5f;
            }
        }

        public virtual float preferredHeight
        {
            get { return m_Text.Split('\n').Length * m_FontSize * m_LineSpacing; }
        }
    }
}
