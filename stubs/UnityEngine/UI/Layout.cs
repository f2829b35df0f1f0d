// Stand-in for Unity UI (uGUI): layout (LayoutElement, horizontal/vertical LayoutGroups that size and place their children in a row or column, ContentSizeFitter), rebuilt when marked or changed (end of frame) and on ForceRebuildLayoutImmediate.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    /// <summary>
    /// Reads a rect's layout sizes from its ILayoutElements: the highest layoutPriority wins, negative values are unset
    /// (for preferred sizes the largest of min and preferred).
    /// </summary>
    public static class LayoutUtility
    {
        static float Property(RectTransform rect, System.Func<ILayoutElement, float> get)
        {
            if (rect == null) return 0f;
            float result = 0f;
            int bestPriority = int.MinValue;
            foreach (var e in rect.GetComponents<ILayoutElement>())
            {
                if (e is Behaviour b && !b.isActiveAndEnabled) continue;
                int p = e.layoutPriority;
                if (p < bestPriority) continue;
                float v = get(e);
                if (v < 0) continue;
                if (p > bestPriority) { result = v; bestPriority = p; }
                else if (v > result) result = v;
            }
            return result;
        }

        public static float GetMinSize(RectTransform rect, int axis) => axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect);
        public static float GetPreferredSize(RectTransform rect, int axis) => axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
        public static float GetFlexibleSize(RectTransform rect, int axis) => axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect);
        public static float GetMinWidth(RectTransform rect) => Property(rect, e => e.minWidth);
        public static float GetMinHeight(RectTransform rect) => Property(rect, e => e.minHeight);
        public static float GetPreferredWidth(RectTransform rect) => Mathf.Max(GetMinWidth(rect), Property(rect, e => e.preferredWidth));
        public static float GetPreferredHeight(RectTransform rect) => Mathf.Max(GetMinHeight(rect), Property(rect, e => e.preferredHeight));
        public static float GetFlexibleWidth(RectTransform rect) => Property(rect, e => e.flexibleWidth);
        public static float GetFlexibleHeight(RectTransform rect) => Property(rect, e => e.flexibleHeight);
    }

    /// <summary>Overrides the layout sizes of its object (unset: -1); ignoreLayout takes it out of its group.</summary>
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1, m_FlexibleWidth = -1, m_FlexibleHeight = -1;
        [SerializeField] int m_LayoutPriority = 1;

        /// <summary>
        /// Every set marks the layout, even when the value is unchanged. Unity's LayoutElement
        /// marks it only when the value changes.
        /// </summary>
        void Set<T>(ref T field, T value) { field = value; SetDirty(); }
        public virtual bool ignoreLayout { get => m_IgnoreLayout; set => Set(ref m_IgnoreLayout, value); }
        public virtual float minWidth { get => m_MinWidth; set => Set(ref m_MinWidth, value); }
        public virtual float minHeight { get => m_MinHeight; set => Set(ref m_MinHeight, value); }
        public virtual float preferredWidth { get => m_PreferredWidth; set => Set(ref m_PreferredWidth, value); }
        public virtual float preferredHeight { get => m_PreferredHeight; set => Set(ref m_PreferredHeight, value); }
        public virtual float flexibleWidth { get => m_FlexibleWidth; set => Set(ref m_FlexibleWidth, value); }
        public virtual float flexibleHeight { get => m_FlexibleHeight; set => Set(ref m_FlexibleHeight, value); }
        public virtual int layoutPriority { get => m_LayoutPriority; set => Set(ref m_LayoutPriority, value); }

        protected override void OnEnable() => SetDirty();
        protected override void OnDisable() => SetDirty();
        protected void SetDirty() { if (gameObject != null) LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform); }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    /// <summary>Base of the layout groups: padding, child alignment, the active RectTransform children it lays out, and its own layout sizes.</summary>
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutController
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        Vector2 m_TotalMin, m_TotalPreferred, m_TotalFlexible;

        public RectOffset padding { get => m_Padding; set { m_Padding = value ?? new RectOffset(); SetDirty(); } }
        internal int layoutSignature;

        protected RectTransform rectTransform => transform as RectTransform;
        protected List<RectTransform> rectChildren => m_RectChildren;

        public virtual float minWidth => m_TotalMin.x;
        public virtual float preferredWidth => m_TotalPreferred.x;
        public virtual float flexibleWidth => m_TotalFlexible.x;
        public virtual float minHeight => m_TotalMin.y;
        public virtual float preferredHeight => m_TotalPreferred.y;
        public virtual float flexibleHeight => m_TotalFlexible.y;
        public virtual int layoutPriority => 0;

        // A copy gets its own padding (RectOffset is shared by the engine's field copy otherwise).
        internal override void OnCloned(Component source)
        {
            var p = m_Padding ?? new RectOffset();
            m_Padding = new RectOffset(p.left, p.right, p.top, p.bottom);
        }

        protected override void OnEnable() { LayoutRebuilder.Register(this); SetDirty(); }
        protected override void OnDisable() { LayoutRebuilder.Unregister(this); SetDirty(); }
        protected void SetDirty() { if (gameObject != null) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            if (transform == null) return;
            foreach (Transform child in transform)
            {
                if (!(child is RectTransform rt) || !child.gameObject.activeInHierarchy) continue;
                bool ignored = child.GetComponents<ILayoutIgnorer>().Any(i => (!(i is Behaviour b) || b.isActiveAndEnabled) && i.ignoreLayout);
                if (!ignored) m_RectChildren.Add(rt);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMin[axis] = totalMin; m_TotalPreferred[axis] = totalPreferred; m_TotalFlexible[axis] = totalFlexible;
        }

        protected float GetTotalPreferredSize(int axis) => m_TotalPreferred[axis];
        protected float GetTotalFlexibleSize(int axis) => m_TotalFlexible[axis];

        /// <summary>0 start, 0.5 middle, 1 end of the axis (x from the left, y from the top).</summary>
        protected float GetAlignmentOnAxis(int axis) => axis == 0 ? ((int)m_ChildAlignment % 3) * 0.5f : ((int)m_ChildAlignment / 3) * 0.5f;

        /// <summary>
        /// Puts a child's rect at pos (from the left edge for x, from the top edge for y, inside this rect) with the size.
        /// The engine's anchoredPosition is the local position from this rect's pivot, so the child's pivot is placed.
        /// </summary>
        protected void SetChildAlongAxis(RectTransform child, int axis, float pos, float size)
        {
            if (child == null) return;
            // The child's anchors are left as they are, and only its size and anchoredPosition are
            // set. Unity's layout group forces the child's anchorMin and anchorMax to (0, 1) and
            // locks the anchors, position and size it drives. It then places the child from the
            // parent's top-left edges.
            child.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
            SetChildAlongAxis(child, axis, pos);
        }

        protected void SetChildAlongAxis(RectTransform child, int axis, float pos)
        {
            if (child == null) return;
            var r = rectTransform.rect;
            var p = child.anchoredPosition;
            float size = child.sizeDelta[axis];
            if (axis == 0) p.x = r.xMin + pos + size * child.pivot.x;
            else p.y = r.yMax - pos - size * (1f - child.pivot.y);
            child.anchoredPosition = p;
        }
    }

    /// <summary>Lays its children out in a row or a column: each child's preferred size (or its own size), spacing between, padding around, flexible space shared.</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true, m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true, m_ChildControlHeight = true;

        public float spacing { get => m_Spacing; set { m_Spacing = value; SetDirty(); } }

        bool Controls(int axis) => axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
        bool Expands(int axis) => axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
        float Padding(int axis) => axis == 0 ? padding.horizontal : padding.vertical;

        void ChildSizes(RectTransform child, int axis, out float min, out float preferred, out float flexible)
        {
            if (Controls(axis))
            {
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);
            }
            else { min = preferred = child.sizeDelta[axis]; flexible = 0; }
            if (Expands(axis)) flexible = Mathf.Max(flexible, 1f);
        }

        /// <summary>This group's own min/preferred/flexible size on the axis.</summary>
        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            bool across = isVertical ^ (axis == 1);
            float min = 0, preferred = 0, flexible = 0;
            foreach (var child in rectChildren)
            {
                ChildSizes(child, axis, out var cMin, out var cPref, out var cFlex);
                if (across) { min = Mathf.Max(min, cMin); preferred = Mathf.Max(preferred, cPref); flexible = Mathf.Max(flexible, cFlex); }
                else { min += cMin; preferred += cPref; flexible += cFlex; }
            }
            if (!across && rectChildren.Count > 1) { min += m_Spacing * (rectChildren.Count - 1); preferred += m_Spacing * (rectChildren.Count - 1); }
            SetLayoutInputForAxis(min + Padding(axis), Mathf.Max(min, preferred) + Padding(axis), flexible, axis);
        }

        /// <summary>Sizes and places the children on the axis.</summary>
        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            if (rectTransform == null) return;
            float size = rectTransform.rect.size[axis];
            float inner = size - Padding(axis);
            float start = axis == 0 ? padding.left : padding.top;
            float align = GetAlignmentOnAxis(axis);
            bool across = isVertical ^ (axis == 1);
            if (across)
            {
                foreach (var child in rectChildren)
                {
                    ChildSizes(child, axis, out var cMin, out var cPref, out var cFlex);
                    float childSize = Controls(axis) ? Mathf.Max(cMin, cFlex > 0 ? inner : Mathf.Min(cPref, inner)) : child.sizeDelta[axis];
                    float pos = start + (inner - childSize) * align;
                    if (Controls(axis)) SetChildAlongAxis(child, axis, pos, childSize);
                    else SetChildAlongAxis(child, axis, pos);
                }
                return;
            }
            float totalPreferred = GetTotalPreferredSize(axis) - Padding(axis);
            float totalFlexible = GetTotalFlexibleSize(axis);
            float surplus = inner - totalPreferred;
            float flexShare = surplus > 0 && totalFlexible > 0 ? surplus / totalFlexible : 0f;
            float cursor = start + (surplus > 0 && totalFlexible <= 0 ? surplus * align : 0f);
            foreach (var child in rectChildren)
            {
                ChildSizes(child, axis, out var cMin, out var cPref, out var cFlex);
                // The cell is the preferred size plus a share of the surplus. Unity instead lerps
                // each child from min toward preferred when the space is short of the total
                // preferred size. Here children keep their preferred size and run past the end.
                // Example: two children, min 20 and preferred 60, in 100 of space, no spacing or
                // padding. Unity's lerp factor is (100 - 40) / (120 - 40) = 0.75, so each child
                // gets 20 + 0.75 × 40 = 50. Here each gets 60, ending at 120.
                float cell = cPref + cFlex * flexShare;
                if (Controls(axis)) SetChildAlongAxis(child, axis, cursor, cell);
                else SetChildAlongAxis(child, axis, cursor + (cell - child.sizeDelta[axis]) * align);
                cursor += cell + m_Spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, false); }
        public override void CalculateLayoutInputVertical() => CalcAlongAxis(1, false);
        public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0, false);
        public override void SetLayoutVertical() => SetChildrenAlongAxis(1, false);
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, true); }
        public override void CalculateLayoutInputVertical() => CalcAlongAxis(1, true);
        public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0, true);
        public override void SetLayoutVertical() => SetChildrenAlongAxis(1, true);
    }

    /// <summary>Sizes its own rect to its min or preferred layout size.</summary>
    public class ContentSizeFitter : UIBehaviour, ILayoutController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        internal int layoutSignature;

        protected override void OnEnable() { LayoutRebuilder.Register(this); SetDirty(); }
        protected override void OnDisable() { LayoutRebuilder.Unregister(this); SetDirty(); }
        void SetDirty() { if (gameObject != null) LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform); }

        void Fit(int axis, FitMode mode)
        {
            if (mode == FitMode.Unconstrained || !(transform is RectTransform rt)) return;
            float size = mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis);
            rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }

        public virtual void SetLayoutHorizontal() => Fit(0, m_HorizontalFit);
        public virtual void SetLayoutVertical() => Fit(1, m_VerticalFit);
    }

    /// <summary>
    /// Rebuilds a layout: for width then height, the layout inputs are computed from the leaves up, then the controllers
    /// (fitters before groups) set sizes and positions from the root down. At the end of each frame the marked layouts are
    /// rebuilt, and so is any layout whose own size or direct children (which are active, their sizes) changed since its last
    /// rebuild; a child moved by code keeps its place until then, as in Unity.
    /// </summary>
    public class LayoutRebuilder
    {
        static readonly List<Component> controllers = new List<Component>();
        static readonly List<RectTransform> marked = new List<RectTransform>();

        internal static void Register(Component c) { UIRuntime.Ensure(); if (!controllers.Contains(c)) controllers.Add(c); }
        internal static void Unregister(Component c) => controllers.Remove(c);
        internal static void Clear() { controllers.Clear(); marked.Clear(); }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            for (int axis = 0; axis < 2; axis++)
            {
                CalculateInputs(layoutRoot, axis);
                SetLayouts(layoutRoot, axis);
            }
        }

        static bool Enabled(object c) => !(c is Behaviour b) || b.isActiveAndEnabled;
        static bool HasLayoutGroup(RectTransform rt) => rt != null && rt.GetComponents<LayoutGroup>().Any(Enabled);
        static bool HasController(RectTransform rt) => rt != null && rt.GetComponents<ILayoutController>().Any(Enabled);

        /// <summary>Marks the layout that rect belongs to (up through the parents that are layout groups) for the end of the frame.</summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null) return;
            var root = rect;
            for (var p = rect.parent as RectTransform; HasLayoutGroup(p); p = p.parent as RectTransform) root = p;
            if (root == rect && !HasController(root)) return;
            UIRuntime.Ensure();
            if (!marked.Contains(root)) marked.Add(root);
        }

        static IEnumerable<RectTransform> ActiveRectChildren(RectTransform rt)
        {
            foreach (Transform child in rt)
                if (child is RectTransform c && child.gameObject.activeInHierarchy) yield return c;
        }

        static void CalculateInputs(RectTransform rt, int axis)
        {
            // Children are visited below every rect here. Unity's rebuild descends only below
            // rects that have an enabled layout element or a layout group.
            foreach (var child in ActiveRectChildren(rt)) CalculateInputs(child, axis);
            foreach (var e in rt.GetComponents<ILayoutElement>())
            {
                if (!Enabled(e)) continue;
                if (axis == 0) e.CalculateLayoutInputHorizontal(); else e.CalculateLayoutInputVertical();
            }
        }

        static void SetLayouts(RectTransform rt, int axis)
        {
            var list = rt.GetComponents<ILayoutController>().Where(Enabled).OrderBy(c => c is LayoutGroup ? 1 : 0).ToList();
            foreach (var c in list)
                if (axis == 0) c.SetLayoutHorizontal(); else c.SetLayoutVertical();
            // Children are visited even when this rect has no enabled controller. Unity's rebuild
            // goes down only below rects that have one.
            foreach (var child in ActiveRectChildren(rt)) SetLayouts(child, axis);
        }

        static int Signature(RectTransform rt)
        {
            var h = new System.HashCode();
            // Only sizeDelta is hashed, so a size change that comes through the anchors or the
            // parent's size goes unnoticed until something marks the layout. Unity's groups and
            // fitters mark themselves on any change of the rect's dimensions.
            h.Add(rt.sizeDelta);
            foreach (Transform child in rt)
            {
                h.Add(child.GetInstanceID());
                h.Add(child.gameObject.activeInHierarchy);
                if (child is RectTransform c) h.Add(c.sizeDelta);
            }
            return h.ToHashCode();
        }

        static ref int StoredSignature(Component c)
        {
            if (c is LayoutGroup g) return ref g.layoutSignature;
            return ref ((ContentSizeFitter)c).layoutSignature;
        }

        internal static void RebuildDirty()
        {
            var active = controllers.Where(c => c && Enabled(c) && c.transform is RectTransform).ToList();
            foreach (var c in active)
                if (Signature((RectTransform)c.transform) != StoredSignature(c)) MarkLayoutForRebuild((RectTransform)c.transform);
            if (marked.Count == 0) return;
            var roots = marked.ToArray();
            marked.Clear();
            foreach (var root in roots)
                if (root && root.gameObject.activeInHierarchy) ForceRebuildLayoutImmediate(root);
            foreach (var c in active) StoredSignature(c) = Signature((RectTransform)c.transform);
        }
    }
}
