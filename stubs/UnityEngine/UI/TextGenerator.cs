// Stand-in for UnityEngine.TextGenerator, TextGenerationSettings, UILineInfo and the text enums (Unity can't run here): breaks a text into lines with a plain font model (every character half the font size wide, rich-text tags take no room), so code that pages text by lines gets plausible lines.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public int height;
        public float topY;
        public float leading;
    }

    public sealed class TextGenerator
    {
        // The font model: a character's advance is this share of the font size; a line is fontSize x lineSpacing high.
        private const float g_CharWidth = 0.5f;

        private readonly List<UILineInfo> m_Lines = new List<UILineInfo>();

        public TextGenerator() { }
        /// <summary>
        /// The capacity argument is ignored in this stub, whereas Unity's TextGenerator uses it to
        /// size its buffers.
        /// </summary>
        public TextGenerator(int initialCapacity) { }

        public int lineCount { get { return m_Lines.Count; } }

        public UILineInfo[] GetLinesArray() { return m_Lines.ToArray(); }

        /// <summary>
        /// Populate here fills only the line list, while Unity's also builds the characters and
        /// vertices from the font.
        /// </summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Lines.Clear();
            if (str == null)
                str = "";
            int fontSize = settings.fontSize > 0 ? settings.fontSize : 14;
            float lineSpacing = settings.lineSpacing > 0f ? settings.lineSpacing : 1f;
            float lineHeight = fontSize * lineSpacing;
            float advance = fontSize * g_CharWidth;
            bool wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0f;
            float maxWidth = settings.generationExtents.x;

            List<int> starts = new List<int> { 0 };
            float width = 0f;
            int lastSpace = -1;                 // index of the last space on the current line
            float widthAfterSpace = 0f;         // width of the line after that space
            for (int i = 0; i < str.Length; ++i)
            {
                char c = str[i];
                if (settings.richText && c == '<')
                {
                    int close = str.IndexOf('>', i);
                    if (close > i && IsTag(str.Substring(i, close - i + 1)))
                    {
                        i = close;
                        continue;
                    }
                }
                if (c == '\n')
                {
                    starts.Add(i + 1);
                    width = 0f;
                    lastSpace = -1;
                    continue;
                }
                if (c == ' ')
                {
                    width += advance;
                    lastSpace = i;
                    widthAfterSpace = 0f;
                    continue;
                }
                if (wrap && width + advance > maxWidth && width > 0f)
                {
                    if (lastSpace >= 0)
                    {
                        // the word moves to the next line, the space stays at the end of this one
                        starts.Add(lastSpace + 1);
                        width = widthAfterSpace;
                    }
                    else
                    {
                        starts.Add(i);
                        width = 0f;
                    }
                    lastSpace = -1;
                }
                width += advance;
                widthAfterSpace += advance;
            }

            int maxLines = int.MaxValue;
            if (settings.verticalOverflow == VerticalWrapMode.Truncate && settings.generationExtents.y > 0f)
                maxLines = Mathf.Max(1, Mathf.FloorToInt(settings.generationExtents.y / lineHeight));
            for (int l = 0; l < starts.Count && l < maxLines; ++l)
            {
                m_Lines.Add(new UILineInfo
                {
                    startCharIdx = starts[l],
                    height = Mathf.RoundToInt(lineHeight),
                    topY = -l * lineHeight,
                    leading = 0f
                });
            }
            return true;
        }

        private static readonly string[] g_Tags = { "b", "i", "size", "color", "material", "quad" };

        private static bool IsTag(string in_Tag)
        {
            string name = in_Tag.Substring(1, in_Tag.Length - 2).TrimStart('/');
            int end = name.IndexOfAny(new[] { '=', ' ' });
            if (end >= 0)
                name = name.Substring(0, end);
            foreach (string tag in g_Tags)
            {
                if (tag == name)
                    return true;
            }
            return false;
        }
    }
}
