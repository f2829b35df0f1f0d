// Stand-in for Unity UI (uGUI): Canvas (a root screen-space canvas drives its RectTransform to the screen), CanvasGroup, CanvasRenderer, CanvasScaler, RectTransformUtility.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    /// <summary>
    /// Holds what is drawn (nothing is). A root canvas that is not in world space sizes and places its RectTransform as Unity does:
    /// overlay: centred on the screen in pixels, scaled by scaleFactor; camera: in front of worldCamera at planeDistance.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
        float _scaleFactor = 1f;

        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100f;

        public float scaleFactor
        {
            get => _scaleFactor;
            set { _scaleFactor = Mathf.Max(0.0001f, value); DriveRootTransform(); }
        }

        Canvas ParentCanvas()
        {
            for (var t = transform.parent; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null && c.isActiveAndEnabled) return c;
            }
            return null;
        }

        public bool isRootCanvas => ParentCanvas() == null;

        void OnEnable() => DriveRootTransform();
        void Update() => DriveRootTransform();

        void DriveRootTransform()
        {
            if (gameObject == null || renderMode == RenderMode.WorldSpace || !(transform is RectTransform rt) || !isRootCanvas) return;
            float s = _scaleFactor;
            var cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
            if (cam != null)
            {
                var ct = cam.transform;
                float unitsPerPixel = cam.orthographic
                    ? 2f * cam.orthographicSize / Screen.height
                    : 2f * planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad) / Screen.height;
                rt.position = ct.position + ct.forward * planeDistance;
                rt.rotation = ct.rotation;
                rt.localScale = Vector3.one * (unitsPerPixel * s);
            }
            else
            {
                rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                rt.rotation = Quaternion.identity;
                rt.localScale = new Vector3(s, s, s);
            }
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
        }
    }

    /// <summary>Alpha and interactability for a branch of the UI; Selectables below a non-interactable group are not interactable.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        float _alpha = 1f;
        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    /// <summary>Holds a graphic's drawn colour (the cross-fades act on it), material and built mesh.</summary>
    public sealed class CanvasRenderer : Component
    {
        Color _color = Color.white;
        Material _material;
        readonly List<UI.UIVertex> _vertices = new List<UI.UIVertex>();

        public void SetColor(Color color) => _color = color;
        public Color GetColor() => _color;
        public void SetMaterial(Material material, int index) => _material = material;

        internal void SetVertices(List<UI.UIVertex> vertices) { _vertices.Clear(); _vertices.AddRange(vertices); }
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen point of a world point: through the camera, or (overlay canvases, camera null) the point itself.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
            => cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}

namespace UnityEngine.UI
{
    /// <summary>Sets the root canvas's scaleFactor each frame from the screen size, as Unity's does.</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public float scaleFactor = 1f;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight;
        public float referencePixelsPerUnit = 100f;

        protected override void OnEnable() => Handle();
        void Update() => Handle();

        void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace) return;
            float s = scaleFactor;
            if (uiScaleMode == ScaleMode.ScaleWithScreenSize && referenceResolution.x > 0 && referenceResolution.y > 0)
            {
                float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
                switch (screenMatchMode)
                {
                    case ScreenMatchMode.MatchWidthOrHeight:
                        s = Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), matchWidthOrHeight));
                        break;
                    case ScreenMatchMode.Expand: s = Mathf.Min(w, h); break;
                    case ScreenMatchMode.Shrink: s = Mathf.Max(w, h); break;
                }
            }
            else if (uiScaleMode == ScaleMode.ConstantPhysicalSize) s = Screen.dpi / 96f;
            if (canvas.scaleFactor != s) canvas.scaleFactor = s;
            canvas.referencePixelsPerUnit = referencePixelsPerUnit;
        }
    }
}
