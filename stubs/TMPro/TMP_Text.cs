// Stand-in for TextMeshPro: text components (text, colour, font size, visible characters) and the text info of the parsed text (rich-text tags stripped), laid out roughly (half the font size per character).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_CharacterInfo
    {
        public char character;
        /// <summary>Index of the character in the source text (tags included).</summary>
        public int index;
        public float pointSize;
        /// <summary>Has a glyph (not white space) and lies within firstVisibleCharacter..maxVisibleCharacters.</summary>
        public bool isVisible;
        public Vector3 bottomLeft, topLeft, topRight, bottomRight;
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int lineCount;
        public TMP_CharacterInfo[] characterInfo;

        public TMP_TextInfo() { characterInfo = new TMP_CharacterInfo[0]; }
        public TMP_TextInfo(TMP_Text textComponent) : this() { this.textComponent = textComponent; }
    }

    /// <summary>
    /// Base of the TextMeshPro components. The text is parsed (known rich-text tags stripped, &lt;br&gt; and "\n" to new lines,
    /// &lt;noparse&gt; kept literal) and laid out in lines of fontSize * 1.2 with characters fontSize * 0.5 wide, wrapping words
    /// at the rect's width when word wrapping is on. textInfo is current whenever it is read.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic, ILayoutElement
    {
        public const float CharWidthFactor = 0.5f, LineHeightFactor = 1.2f;

        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected Vector4 m_margin;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;
        [SerializeField] protected int m_firstVisibleCharacter;

        TMP_TextInfo m_textInfo;
        string m_parsedText = "";
        float m_laidOutWidth = float.NaN;
        bool m_dirty = true;

        public bool havePropertiesChanged { get; set; } = true;

        void Changed() { m_dirty = true; havePropertiesChanged = true; SetVerticesDirty(); SetLayoutDirty(); }

        // A copy lays its own text out again (the text info names its component).
        internal override void OnCloned(Component source) { m_dirty = true; m_textInfo = null; }

        public virtual string text { get => m_text; set { value ??= ""; if (m_text == value) return; m_text = value; Changed(); } }
        public float fontSize { get => m_fontSize; set { if (m_fontSize == value) return; m_fontSize = value; Changed(); } }
        public int maxVisibleCharacters { get => m_maxVisibleCharacters; set { if (m_maxVisibleCharacters == value) return; m_maxVisibleCharacters = value; Changed(); } }

        public override Color color
        {
            get => base.color;
            set { if (base.color == value) return; base.color = value; havePropertiesChanged = true; }
        }

        // ---- parsing and layout --------------------------------------------------------------------

        static readonly HashSet<string> knownTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "b", "i", "u", "s", "color", "size", "sprite", "font", "font-weight", "alpha", "mark", "sup", "sub", "br", "nobr",
            "noparse", "align", "cspace", "indent", "line-height", "line-indent", "link", "lowercase", "uppercase", "allcaps",
            "smallcaps", "margin", "margin-left", "margin-right", "mspace", "pos", "rotate", "space", "style", "voffset",
            "width", "material", "gradient", "page", "strikethrough", "underline",
        };

        static bool IsTag(string inner)
        {
            if (inner.Length == 0) return false;
            if (inner[0] == '#') return true;
            var name = inner.TrimStart('/');
            int end = name.IndexOfAny(new[] { '=', ' ' });
            if (end >= 0) name = name.Substring(0, end);
            return knownTags.Contains(name);
        }

        /// <summary>The displayed characters and, for each, its index in the source text.</summary>
        void Parse(out string parsed, out List<int> sourceIndex)
        {
            var sb = new StringBuilder();
            sourceIndex = new List<int>();
            string s = m_text ?? "";
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length && (s[i + 1] == 'n' || s[i + 1] == 't'))
                {
                    sb.Append(s[i + 1] == 'n' ? '\n' : '\t'); sourceIndex.Add(i); i++;
                    continue;
                }
                if (m_isRichText && c == '<')
                {
                    int close = s.IndexOf('>', i + 1);
                    if (close > i)
                    {
                        string inner = s.Substring(i + 1, close - i - 1);
                        if (IsTag(inner))
                        {
                            string lower = inner.ToLowerInvariant();
                            if (lower == "br") { sb.Append('\n'); sourceIndex.Add(i); }
                            else if (lower.StartsWith("sprite")) { sb.Append('\uFFFC'); sourceIndex.Add(i); }
                            else if (lower == "noparse")
                            {
                                int endTag = s.IndexOf("</noparse>", close + 1, StringComparison.OrdinalIgnoreCase);
                                int stop = endTag < 0 ? s.Length : endTag;
                                for (int k = close + 1; k < stop; k++) { sb.Append(s[k]); sourceIndex.Add(k); }
                                i = endTag < 0 ? s.Length : endTag + "</noparse>".Length - 1;
                                continue;
                            }
                            i = close;
                            continue;
                        }
                    }
                }
                sb.Append(c); sourceIndex.Add(i);
            }
            parsed = sb.ToString();
        }

        float CharWidth => m_fontSize * CharWidthFactor;
        float LineHeight => m_fontSize * LineHeightFactor;

        /// <summary>The width text may fill before wrapping (infinite when not wrapping or without a rect).</summary>
        float WrapWidth
        {
            get
            {
                var rt = rectTransform;
                if (!m_enableWordWrapping || rt == null || rt.rect.width <= 0) return float.PositiveInfinity;
                return Mathf.Max(0f, rt.rect.width - m_margin.x - m_margin.z);
            }
        }

        /// <summary>Line number of each parsed character, wrapping whole words that pass the width.</summary>
        int[] LayOut(string parsed, float width, out float[] xs)
        {
            var lines = new int[parsed.Length];
            xs = new float[parsed.Length];
            float cw = CharWidth, x = 0;
            int line = 0;
            for (int i = 0; i < parsed.Length; i++)
            {
                char c = parsed[i];
                bool wordStart = !char.IsWhiteSpace(c) && (i == 0 || char.IsWhiteSpace(parsed[i - 1]));
                if (wordStart && x > 0)
                {
                    int end = i;
                    while (end < parsed.Length && !char.IsWhiteSpace(parsed[end])) end++;
                    if (x + (end - i) * cw > width + 0.001f) { line++; x = 0; }
                }
                lines[i] = line;
                xs[i] = x;
                if (c == '\n') { line++; x = 0; }
                else x += cw;
            }
            return lines;
        }

        /// <summary>Reparses and lays the text out now; textInfo, the sizes and the mesh are current after it.</summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            Parse(out var parsed, out var sourceIndex);
            float width = WrapWidth;
            var lines = LayOut(parsed, width, out var xs);
            var info = new TMP_TextInfo(this) { characterCount = parsed.Length, characterInfo = new TMP_CharacterInfo[parsed.Length] };
            var rt = rectTransform;
            var origin = rt != null ? new Vector2(rt.rect.xMin + m_margin.x, rt.rect.yMax - m_margin.y) : Vector2.zero;
            float cw = CharWidth, lh = LineHeight;
            for (int i = 0; i < parsed.Length; i++)
            {
                float left = origin.x + xs[i], top = origin.y - lines[i] * lh;
                info.characterInfo[i] = new TMP_CharacterInfo
                {
                    character = parsed[i], index = sourceIndex[i], pointSize = m_fontSize,
                    isVisible = !char.IsWhiteSpace(parsed[i]) && i >= m_firstVisibleCharacter && i < m_maxVisibleCharacters,
                    bottomLeft = new Vector3(left, top - lh), topLeft = new Vector3(left, top),
                    topRight = new Vector3(left + cw, top), bottomRight = new Vector3(left + cw, top - lh),
                };
            }
            info.lineCount = parsed.Length == 0 ? 0 : lines[parsed.Length - 1] + 1;
            m_textInfo = info;
            m_parsedText = parsed;
            m_laidOutWidth = width;
            m_dirty = false;
            havePropertiesChanged = false;
        }

        void EnsureCurrent()
        {
            float width = WrapWidth;
            if (m_dirty || m_textInfo == null || !(width == m_laidOutWidth || (float.IsInfinity(width) && float.IsInfinity(m_laidOutWidth)))) ForceMeshUpdate();
        }

        public TMP_TextInfo textInfo { get { EnsureCurrent(); return m_textInfo; } }

        /// <summary>Width of the longest line without wrapping, plus the margins.</summary>
        public float preferredWidth
        {
            get
            {
                EnsureCurrent();
                int longest = 0;
                foreach (var line in m_parsedText.Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * CharWidth + m_margin.x + m_margin.z;
            }
        }

        /// <summary>Height of the lines at the current width, plus the margins.</summary>
        public float preferredHeight { get { EnsureCurrent(); return m_textInfo.lineCount * LineHeight + m_margin.y + m_margin.w; } }

        /// <summary>One quad per visible character.</summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            foreach (var ci in textInfo.characterInfo)
                if (ci.isVisible) AddCharQuad(vh, ci);
        }

        void AddCharQuad(VertexHelper vh, TMP_CharacterInfo ci)
        {
            Color32 c = color;
            int i = vh.currentVertCount;
            vh.AddVert(ci.bottomLeft, c, new Vector4(0, 0, 0, 0));
            vh.AddVert(ci.topLeft, c, new Vector4(0, 1, 0, 0));
            vh.AddVert(ci.topRight, c, new Vector4(1, 1, 0, 0));
            vh.AddVert(ci.bottomRight, c, new Vector4(1, 0, 0, 0));
            vh.AddTriangle(i, i + 1, i + 2);
            vh.AddTriangle(i + 2, i + 3, i);
        }

        public virtual void CalculateLayoutInputHorizontal() => EnsureCurrent();
        public virtual void CalculateLayoutInputVertical() => EnsureCurrent();
        public virtual float minWidth => 0;
        public virtual float flexibleWidth => -1;
        public virtual float minHeight => 0;
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;
    }

    /// <summary>TextMeshPro text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>TextMeshPro text in the world, drawn in a sorting layer and order like a renderer.</summary>
    public class TextMeshPro : TMP_Text
    {
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }
}
