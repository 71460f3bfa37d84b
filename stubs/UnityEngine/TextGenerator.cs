// Stand-in for the Unity engine (UnityEngine): TextGenerator, which would lay text out in a font.
// There are no glyphs here: each character is taken as half the font size wide, and wrapping
// breaks a line when the next word would pass the width.
namespace UnityEngine
{
    public sealed class TextGenerator
    {
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            return CountLines(str ?? "", settings) * settings.fontSize * settings.lineSpacing;
        }

        private static float CharWidth(TextGenerationSettings settings)
        {
            return settings.fontSize * 0.5f;
        }

        private static int CountLines(string str, TextGenerationSettings settings)
        {
            float width = settings.generationExtents.x;
            bool wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap && width > 0f;
            int perLine = Mathf.Max(1, (int)(width / Mathf.Max(CharWidth(settings), 1e-3f)));
            int lines = 0;
            foreach (string paragraph in str.Split('\n'))
            {
                lines++;
                if (!wrap)
                {
                    continue;
                }
                int used = 0;
                foreach (string word in paragraph.Split(' '))
                {
                    int length = word.Length;
                    if (used > 0 && used + 1 + length > perLine)
                    {
                        lines++;
                        used = 0;
                    }
                    used += (used > 0 ? 1 : 0) + length;
                    while (used > perLine)
                    {
                        lines++;
                        used -= perLine;
                    }
                }
            }
            return lines;
        }
    }
}
