// Stand-in for the Unity engine: cameras convert between world, viewport and screen points on the 1920x1080 screen (nothing is drawn); screenshots are blank PNGs.
using System;
using System.IO;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        float? _aspect;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        /// <summary>The viewport on the screen (or target texture), normalized.</summary>
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        /// <summary>Set: the camera draws into this texture (nothing is drawn: its pixels stay as they are).</summary>
        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        /// <summary>The viewport in pixels.</summary>
        Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                var r = rect;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
        }

        /// <summary>Width over height of the viewport, unless set.</summary>
        public float aspect
        {
            get { var p = pixelRect; return _aspect ?? (p.height > 0 ? p.width / p.height : 1f); }
            set => _aspect = value;
        }

        /// <summary>Half the view's height at the given depth.</summary>
        float HalfHeight(float depth) => orthographic ? orthographicSize : Math.Abs(depth) * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(d.z), hw = hh * aspect;
            return new Vector3(0.5f + (hw > 0 ? d.x / (2 * hw) : 0), 0.5f + (hh > 0 ? d.y / (2 * hh) : 0), d.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            var p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes the screen (blank: nothing is drawn) as a PNG of the screen's size times superSize.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int s = Math.Max(1, superSize);
            var tex = new Texture2D(Screen.width * s, Screen.height * s);
            var dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, tex.EncodeToPNG());
            Object.DestroyImmediate(tex);
        }
    }
}
