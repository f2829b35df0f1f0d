// Stand-in for Unity UI (uGUI): Graphic (colour, material, cross-fades over time, mesh built by OnPopulateMesh at the end of the frame), MaskableGraphic, Image, Text, VertexHelper.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// The UI's per-frame work: cross-fades step after Update (onUpdate); dirty layouts and meshes are rebuilt after
    /// LateUpdate (onLateUpdate), where Unity does it before drawing. Cleared on Engine.Reset.
    /// </summary>
    internal static class UIRuntime
    {
        class Fade { public Graphic graphic; public Color from, to; public float duration, elapsed; public bool unscaled; }

        static readonly List<Fade> fades = new List<Fade>();
        static readonly List<Graphic> dirtyGraphics = new List<Graphic>();

        static UIRuntime()
        {
            Engine.onUpdate += StepFades;
            Engine.onLateUpdate += LateStep;
            Engine.onReset += Clear;
        }

        internal static void Ensure() { }

        static void Clear()
        {
            fades.Clear(); dirtyGraphics.Clear();
            LayoutRebuilder.Clear();
            Selectable.ClearAll();
        }

        internal static void StartFade(Graphic g, Color to, float duration, bool ignoreTimeScale)
        {
            fades.RemoveAll(f => f.graphic == g);
            var cr = g.canvasRenderer;
            if (duration <= 0f || !g.gameObject.activeInHierarchy) { cr.SetColor(to); return; }
            fades.Add(new Fade { graphic = g, from = cr.GetColor(), to = to, duration = duration, unscaled = ignoreTimeScale });
        }

        internal static void StopFade(Graphic g) => fades.RemoveAll(f => f.graphic == g);

        static void StepFades()
        {
            foreach (var f in fades.ToArray())
            {
                // Unity's fade is a coroutine on the graphic: it stops with the graphic's object.
                if (!f.graphic || !f.graphic.gameObject.activeInHierarchy) { fades.Remove(f); continue; }
                f.elapsed += f.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                float t = Mathf.Clamp01(f.elapsed / f.duration);
                f.graphic.canvasRenderer.SetColor(Color.Lerp(f.from, f.to, t));
                if (t >= 1f) fades.Remove(f);
            }
        }

        internal static void MarkDirty(Graphic g) { if (!dirtyGraphics.Contains(g)) dirtyGraphics.Add(g); }

        static void LateStep()
        {
            LayoutRebuilder.RebuildDirty();
            var list = dirtyGraphics.ToArray();
            dirtyGraphics.Clear();
            foreach (var g in list)
                if (g && g.IsActive()) g.Rebuild();
        }
    }

    /// <summary>Base of the UI's drawn components: colour, material, raycast target, and the mesh made by OnPopulateMesh.</summary>
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        CanvasRenderer m_CanvasRenderer;
        bool m_VertsDirty, m_MaterialDirty;

        public static Material defaultGraphicMaterial
        {
            get { if (!s_DefaultUI) s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }; return s_DefaultUI; }
        }

        public virtual Color color
        {
            get => m_Color;
            set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); }
        }

        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
        }
        public virtual Material materialForRendering => material;

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>The nearest active and enabled Canvas in the parents (this object included).</summary>
        public Canvas canvas
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null) m_CanvasRenderer = GetComponent<CanvasRenderer>();
                // Added here on first use. In Unity, Graphic requires a CanvasRenderer, so one is
                // added together with the graphic.
                if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                return m_CanvasRenderer;
            }
        }

        protected override void OnEnable()
        {
            UIRuntime.Ensure();
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            // Stopping the fade on disable is this stub's own. Unity's fade is a coroutine, and
            // coroutines keep running when their component is disabled. Unity's OnDisable also
            // clears the CanvasRenderer, which this one leaves as it is.
            UIRuntime.StopFade(this);
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        /// <summary>Marks the layout this graphic is in (its size inputs changed).</summary>
        public virtual void SetLayoutDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }
        public virtual void SetVerticesDirty() { m_VertsDirty = true; UIRuntime.MarkDirty(this); }
        public virtual void SetMaterialDirty() { m_MaterialDirty = true; UIRuntime.MarkDirty(this); }

        /// <summary>Rebuilds what is dirty: the mesh (by OnPopulateMesh) and the material, into the CanvasRenderer.</summary>
        public virtual void Rebuild()
        {
            if (m_VertsDirty)
            {
                m_VertsDirty = false;
                using (var vh = new VertexHelper())
                {
                    OnPopulateMesh(vh);
                    var verts = new List<UIVertex>();
                    vh.GetUIVertexStream(verts);
                    canvasRenderer.SetVertices(verts);
                }
            }
            if (m_MaterialDirty)
            {
                m_MaterialDirty = false;
                canvasRenderer.SetMaterial(materialForRendering, 0);
            }
        }

        /// <summary>Default mesh: one quad over the rect, in the colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            var rt = rectTransform;
            if (rt == null) return;
            AddQuad(vh, rt.rect, color);
        }

        internal static void AddQuad(VertexHelper vh, Rect r, Color32 c)
        {
            int i = vh.currentVertCount;
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector4(0, 0, 0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector4(0, 1, 0, 0));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector4(1, 1, 0, 0));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector4(1, 0, 0, 0));
            vh.AddTriangle(i, i + 1, i + 2);
            vh.AddTriangle(i + 2, i + 3, i);
        }

        /// <summary>Fades the CanvasRenderer's colour (which multiplies the graphic's colour) to the target over the duration.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
            => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            var current = canvasRenderer.GetColor();
            if (current == targetColor) { UIRuntime.StopFade(this); return; }
            if (!useRGB && !useAlpha) return;
            var to = new Color(useRGB ? targetColor.r : current.r, useRGB ? targetColor.g : current.g,
                useRGB ? targetColor.b : current.b, useAlpha ? targetColor.a : current.a);
            UIRuntime.StartFade(this, to, duration, ignoreTimeScale);
        }
    }

    /// <summary>
    /// Empty in this stub. Unity's MaskableGraphic takes part in stencil masking and RectMask2D
    /// clipping, so nothing is masked or clipped here.
    /// </summary>
    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>A sprite drawn in the rect; filled images show fillAmount of it. Its preferred size is the sprite's.</summary>
    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        [SerializeField] Sprite m_Sprite;
        Sprite m_OverrideSprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] int m_FillOrigin;

        public Sprite sprite { get => m_Sprite; set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : sprite; set { m_OverrideSprite = value; SetAllDirty(); } }
        public Type type { get => m_Type; set { m_Type = value; SetVerticesDirty(); } }
        public float fillAmount { get => m_FillAmount; set { float v = Mathf.Clamp01(value); if (m_FillAmount == v) return; m_FillAmount = v; SetVerticesDirty(); } }

        /// <summary>Sprite pixels per canvas unit (both default to 100).</summary>
        public float pixelsPerUnit
        {
            get
            {
                var s = overrideSprite;
                float reference = canvas != null ? canvas.referencePixelsPerUnit : 100f;
                return s != null && reference > 0 ? s.pixelsPerUnit / reference : 1f;
            }
        }

        Vector2 SpriteSize => overrideSprite != null ? overrideSprite.rect.size / pixelsPerUnit : Vector2.zero;

        /// <summary>
        /// Every type, Sliced and Tiled included, is drawn as one quad with UVs from 0 to 1, and a
        /// horizontal or vertical fill cuts only the positions. Unity's Image slices or tiles the
        /// sprite by its borders, maps the corners to the sprite's own UVs and cuts the UVs
        /// together with the fill.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            var rt = rectTransform;
            if (rt == null) return;
            var r = rt.rect;
            var size = SpriteSize;
            if (m_PreserveAspect && size.x > 0 && size.y > 0 && r.width > 0 && r.height > 0)
            {
                float aspect = size.x / size.y;
                if (r.width / r.height > aspect) { float w = r.height * aspect; r = new Rect(r.x + (r.width - w) * rt.pivot.x, r.y, w, r.height); }
                else { float h = r.width / aspect; r = new Rect(r.x, r.y + (r.height - h) * rt.pivot.y, r.width, h); }
            }
            if (m_Type == Type.Filled)
            {
                // Unity's Image already draws nothing below a fillAmount of 0.001. Here only 0 is
                // skipped.
                if (m_FillAmount <= 0f) return;
                // Horizontal and vertical fills cut the quad; radial fills are kept as a whole quad.
                if (m_FillMethod == FillMethod.Horizontal)
                    r = m_FillOrigin == 1 ? new Rect(r.xMax - r.width * m_FillAmount, r.y, r.width * m_FillAmount, r.height) : new Rect(r.x, r.y, r.width * m_FillAmount, r.height);
                else if (m_FillMethod == FillMethod.Vertical)
                    r = m_FillOrigin == 1 ? new Rect(r.x, r.yMax - r.height * m_FillAmount, r.width, r.height * m_FillAmount) : new Rect(r.x, r.y, r.width, r.height * m_FillAmount);
            }
            AddQuad(vh, r, color);
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0;
        /// <summary>
        /// This is the sprite's full size for every type here. Unity's Image gives Sliced and Tiled
        /// images a preferred size taken from the sprite's borders instead.
        /// </summary>
        public virtual float preferredWidth => SpriteSize.x;
        public virtual float flexibleWidth => -1;
        public virtual float minHeight => 0;
        public virtual float preferredHeight => SpriteSize.y;
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;
    }

    /// <summary>Legacy UI text: the string and its style; its preferred size is a rough measure (half the font size per character).</summary>
    public class Text : MaskableGraphic, ILayoutElement
    {
        /// <summary>
        /// Text does not override OnPopulateMesh, so its mesh is Graphic's single quad over the
        /// whole rect in the text colour. Unity's Text builds one quad per glyph from its font.
        /// </summary>
        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] bool m_RichText = true;
        [SerializeField] float m_LineSpacing = 1f;

        public virtual string text { get => m_Text; set { value ??= ""; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); SetLayoutDirty(); } }

        static readonly Regex richTags = new Regex(@"</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        string[] Lines => (m_RichText ? richTags.Replace(m_Text ?? "", "") : m_Text ?? "").Split('\n');

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0;
        public virtual float preferredWidth => Lines.Max(l => l.Length) * m_FontSize * 0.5f;
        public virtual float flexibleWidth => -1;
        public virtual float minHeight => 0;
        public virtual float preferredHeight => string.IsNullOrEmpty(m_Text) ? 0 : Lines.Length * m_FontSize * 1.2f * m_LineSpacing;
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;
    }

    [Serializable]
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero, normal = new Vector3(0, 0, -1), tangent = new Vector4(1, 0, 0, -1),
            color = new Color32(255, 255, 255, 255), uv0 = new Vector4(0, 0, 0, 0)
        };
    }

    /// <summary>The vertices and triangles a Graphic's OnPopulateMesh fills.</summary>
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public int currentVertCount => m_Verts.Count;

        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0)
        {
            var v = UIVertex.simpleVert;
            v.position = position; v.color = color; v.uv0 = uv0;
            m_Verts.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }

        /// <summary>One vertex per triangle corner.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (var i in m_Indices) stream.Add(m_Verts[i]);
        }

        public void Dispose() => Clear();
    }
}
