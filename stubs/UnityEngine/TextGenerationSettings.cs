// Stand-in for the Unity engine (UnityEngine): TextGenerationSettings, what a TextGenerator lays text
// out with, and HorizontalWrapMode, whether lines wrap at the width.
namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public float lineSpacing;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
    }
}
