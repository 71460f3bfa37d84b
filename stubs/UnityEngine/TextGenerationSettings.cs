// Stand-in for the Unity engine (UnityEngine): TextGenerationSettings, what a TextGenerator lays text
// out with.
namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool resizeTextForBestFit;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public float scaleFactor;
    }
}
