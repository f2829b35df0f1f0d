// Stand-in for Unity UI (uGUI): Selectable (navigation explicit or by position, interactable, colour tint), Button (submit invokes onClick), Slider (value moved by left/right).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        [SerializeField] Mode m_Mode;
        [SerializeField] bool m_WrapAround;
        [SerializeField] Selectable m_SelectOnUp, m_SelectOnDown, m_SelectOnLeft, m_SelectOnRight;

        public Mode mode { get => m_Mode; set => m_Mode = value; }
        public bool wrapAround { get => m_WrapAround; set => m_WrapAround = value; }
        public Selectable selectOnUp { get => m_SelectOnUp; set => m_SelectOnUp = value; }
        public Selectable selectOnDown { get => m_SelectOnDown; set => m_SelectOnDown = value; }
        public Selectable selectOnLeft { get => m_SelectOnLeft; set => m_SelectOnLeft = value; }
        public Selectable selectOnRight { get => m_SelectOnRight; set => m_SelectOnRight = value; }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f),
            selectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f,
        };
    }

    /// <summary>
    /// A UI control the EventSystem can select. A move event selects the neighbour its navigation names (Explicit) or the
    /// nearest interactable Selectable in that direction (Horizontal/Vertical/Automatic), as Unity does.
    /// </summary>
    public class Selectable : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        static readonly List<Selectable> s_Selectables = new List<Selectable>();
        internal static void ClearAll() => s_Selectables.Clear();

        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        // Navigation is kept in plain fields so that Instantiate remaps its targets to the copies.
        [SerializeField] Navigation.Mode m_NavigationMode = Navigation.Mode.Automatic;
        [SerializeField] bool m_WrapAround;
        [SerializeField] Selectable m_SelectOnUp, m_SelectOnDown, m_SelectOnLeft, m_SelectOnRight;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        bool hasSelection;

        public Navigation navigation
        {
            get => new Navigation { mode = m_NavigationMode, wrapAround = m_WrapAround, selectOnUp = m_SelectOnUp, selectOnDown = m_SelectOnDown, selectOnLeft = m_SelectOnLeft, selectOnRight = m_SelectOnRight };
            set
            {
                m_NavigationMode = value.mode; m_WrapAround = value.wrapAround;
                m_SelectOnUp = value.selectOnUp; m_SelectOnDown = value.selectOnDown; m_SelectOnLeft = value.selectOnLeft; m_SelectOnRight = value.selectOnRight;
            }
        }
        public ColorBlock colors { get => m_Colors; set { m_Colors = value; OnSetProperty(); } }

        /// <summary>Turning it off while selected clears the EventSystem's selection, as in Unity.</summary>
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject && !es.alreadySelecting)
                    es.SetSelectedGameObject(null);
                OnSetProperty();
            }
        }

        /// <summary>Interactable and not under an enabled CanvasGroup that is not interactable.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }

        /// <summary>
        /// In this stub the state is never Highlighted or Pressed, because it handles no pointer
        /// events; Unity's Selectable enters those states on pointer enter and pointer down.
        /// </summary>
        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (hasSelection) return SelectionState.Selected;
                return SelectionState.Normal;
            }
        }

        protected override void OnEnable()
        {
            UIRuntime.Ensure();
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
            var es = EventSystem.current;
            hasSelection = es != null && es.currentSelectedGameObject == gameObject;
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            hasSelection = false;
            DoStateTransition(SelectionState.Normal, true);
        }

        void OnSetProperty() { if (gameObject != null) DoStateTransition(currentSelectionState, false); }
        void Evaluate() { if (IsActive()) DoStateTransition(currentSelectionState, false); }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            // Only ColorTint has any effect in this stub, so SpriteSwap and Animation transitions
            // change nothing; Unity instead swaps the target image's sprite or sets the animator's
            // triggers.
            if (gameObject == null || !gameObject.activeInHierarchy || m_Transition != Transition.ColorTint || m_TargetGraphic == null) return;
            Color tint;
            switch (state)
            {
                case SelectionState.Highlighted: tint = m_Colors.highlightedColor; break;
                case SelectionState.Pressed: tint = m_Colors.pressedColor; break;
                case SelectionState.Selected: tint = m_Colors.selectedColor; break;
                case SelectionState.Disabled: tint = m_Colors.disabledColor; break;
                default: tint = m_Colors.normalColor; break;
            }
            m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
        }

        // ---- navigation ----------------------------------------------------------------

        static Vector3 PointOnRectEdge(Transform t, Vector2 dir)
        {
            if (!(t is RectTransform rt)) return Vector3.zero;
            var r = rt.rect;
            if (dir != Vector2.zero) dir /= Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
            return r.center + Vector2.Scale(r.size, dir * 0.5f);
        }

        static Vector3 Center(Transform t) => t is RectTransform rt ? t.TransformPoint(rt.rect.center) : t.position;

        /// <summary>The interactable Selectable that lies most in the direction (by dot over squared distance), from this one's rect edge.</summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            var localDir = Quaternion.Inverse(transform.rotation) * dir;
            var pos = transform.TransformPoint(PointOnRectEdge(transform, localDir));
            bool wrap = m_WrapAround && (m_NavigationMode == Navigation.Mode.Vertical || m_NavigationMode == Navigation.Mode.Horizontal);
            float best = float.NegativeInfinity, bestFar = float.NegativeInfinity;
            Selectable pick = null, farPick = null;
            foreach (var sel in s_Selectables)
            {
                if (sel == this || !sel || !sel.IsActive() || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None) continue;
                var v = Center(sel.transform) - pos;
                float dot = Vector3.Dot(dir, v);
                if (wrap && dot < 0)
                {
                    float far = -dot * v.sqrMagnitude;
                    if (far > bestFar) { bestFar = far; farPick = sel; }
                    continue;
                }
                if (dot <= 0) continue;
                float score = dot / v.sqrMagnitude;
                if (score > best) { best = score; pick = sel; }
            }
            return wrap && pick == null ? farPick : pick;
        }

        Selectable FindOn(Selectable explicitTarget, Navigation.Mode axis, Vector3 dir)
        {
            if (m_NavigationMode == Navigation.Mode.Explicit) return explicitTarget;
            if ((m_NavigationMode & axis) != 0) return FindSelectable(transform.rotation * dir);
            return null;
        }

        public virtual Selectable FindSelectableOnLeft() => FindOn(m_SelectOnLeft, Navigation.Mode.Horizontal, Vector3.left);
        public virtual Selectable FindSelectableOnRight() => FindOn(m_SelectOnRight, Navigation.Mode.Horizontal, Vector3.right);
        public virtual Selectable FindSelectableOnUp() => FindOn(m_SelectOnUp, Navigation.Mode.Vertical, Vector3.up);
        public virtual Selectable FindSelectableOnDown() => FindOn(m_SelectOnDown, Navigation.Mode.Vertical, Vector3.down);

        void Navigate(AxisEventData eventData, Selectable sel)
        {
            if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        // ---- selection ----------------------------------------------------------------------------

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; Evaluate(); }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; Evaluate(); }
    }

    /// <summary>Invokes onClick on submit, when active and interactable.</summary>
    public class Button : Selectable, ISubmitHandler
    {
        /// <summary>
        /// In this stub the Button clicks only through submit; Unity's Button also implements
        /// IPointerClickHandler and clicks on a left pointer click.
        /// </summary>
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        /// <summary>Clicks, then shows the pressed tint for the fade duration (unscaled time).</summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
            if (!IsActive() || !IsInteractable()) return;
            DoStateTransition(SelectionState.Pressed, false);
            StartCoroutine(OnFinishSubmit());
        }

        IEnumerator OnFinishSubmit()
        {
            float elapsed = 0f;
            while (elapsed < colors.fadeDuration) { elapsed += Time.unscaledDeltaTime; yield return null; }
            DoStateTransition(currentSelectionState, false);
        }
    }

    /// <summary>A value between minValue and maxValue; a left/right (or up/down) move along its axis steps it by a tenth of the range (1 for whole numbers).</summary>
    public class Slider : Selectable
    {
        /// <summary>
        /// In this stub only move events change the value; Unity's Slider also follows pointer
        /// drags on its handle and offers normalizedValue and SetValueWithoutNotify.
        /// </summary>
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        enum Axis { Horizontal, Vertical }

        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value); } }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public virtual float value
        {
            get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set => Set(value);
        }

        Axis axis => m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? Axis.Horizontal : Axis.Vertical;
        bool reverseValue => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
        float stepSize => m_WholeNumbers ? 1f : (maxValue - minValue) * 0.1f;

        float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            return m_WholeNumbers ? Mathf.Round(v) : v;
        }

        /// <summary>
        /// This stub only stores the clamped value and raises onValueChanged; Unity's Slider also
        /// moves its fill and handle rects to match the new value.
        /// </summary>
        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            if (sendCallback) m_OnValueChanged.Invoke(newValue);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    if (axis == Axis.Horizontal && FindSelectableOnLeft() == null) Set(reverseValue ? value + stepSize : value - stepSize);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Right:
                    if (axis == Axis.Horizontal && FindSelectableOnRight() == null) Set(reverseValue ? value - stepSize : value + stepSize);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Up:
                    if (axis == Axis.Vertical && FindSelectableOnUp() == null) Set(reverseValue ? value - stepSize : value + stepSize);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Down:
                    if (axis == Axis.Vertical && FindSelectableOnDown() == null) Set(reverseValue ? value + stepSize : value - stepSize);
                    else base.OnMove(eventData);
                    break;
            }
        }

        // Along its own axis an automatic slider keeps the move for its value.
        public override Selectable FindSelectableOnLeft() => navigation.mode == Navigation.Mode.Automatic && axis == Axis.Horizontal ? null : base.FindSelectableOnLeft();
        public override Selectable FindSelectableOnRight() => navigation.mode == Navigation.Mode.Automatic && axis == Axis.Horizontal ? null : base.FindSelectableOnRight();
        public override Selectable FindSelectableOnUp() => navigation.mode == Navigation.Mode.Automatic && axis == Axis.Vertical ? null : base.FindSelectableOnUp();
        public override Selectable FindSelectableOnDown() => navigation.mode == Navigation.Mode.Automatic && axis == Axis.Vertical ? null : base.FindSelectableOnDown();
    }
}
