// Part of the stand-in for the Unity engine: the UI graphics Graphic, Text and Image, with Font and Material.
using System;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Font : Object { }
    public class Material : Object { }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public float lineSpacing = 1f;
        public TextAnchor alignment;

        /// <summary>
        /// Every character counts as half the font size wide, whatever the font, style or glyph;
        /// Unity measures the actual glyphs of the font.
        /// </summary>
        float CharWidth { get { return fontSize * 0.5f; } }

        /// <summary>Width of the longest line, unwrapped.</summary>
        public float preferredWidth
        {
            get
            {
                int max = 0;
                foreach (var line in (text ?? "").Split('\n')) max = Math.Max(max, line.Length);
                return max * CharWidth;
            }
        }

        /// <summary>Height of the lines once wrapped by words within the rect width.</summary>
        public float preferredHeight
        {
            get
            {
                int perLine = (int)(rectTransform.rect.width / CharWidth), lines = 0;
                foreach (var paragraph in (text ?? "").Split('\n'))
                {
                    lines++;
                    if (perLine <= 0) continue;
                    int used = 0;
                    foreach (var word in paragraph.Split(' '))
                    {
                        int need = used == 0 ? word.Length : used + 1 + word.Length;
                        if (need <= perLine) { used = need; continue; }
                        if (used > 0) lines++;
                        used = word.Length;
                        while (used > perLine) { lines++; used -= perLine; }
                    }
                }
                return lines * fontSize * 1.2f * lineSpacing;
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
