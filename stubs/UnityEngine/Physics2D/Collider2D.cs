// Stand-in for Unity 2D physics: the 2D colliders (box, circle, capsule as its box, polygon by the bounds of its points) as world-space shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CapsuleDirection2D { Vertical = 0, Horizontal = 1 }

    /// <summary>A collider's world shape: an axis-aligned box, or a circle (whose min/max are its bounds).</summary>
    internal struct Shape2D
    {
        public bool circle;
        public Vector2 min, max, center;
        public float radius;

        public static Shape2D Box(Vector2 min, Vector2 max) => new Shape2D { min = min, max = max, center = (min + max) * 0.5f };
        public static Shape2D Circle(Vector2 c, float r) => new Shape2D { circle = true, center = c, radius = r, min = c - new Vector2(r, r), max = c + new Vector2(r, r) };

        /// <summary>The box around local points of the transform (rotation and scale applied, then bounded).</summary>
        public static Shape2D FromLocalPoints(Transform t, IEnumerable<Vector2> points)
        {
            bool any = false; Vector2 mn = default, mx = default;
            foreach (var p in points)
            {
                Vector2 w = t.TransformPoint(p);
                if (!any) { mn = mx = w; any = true; }
                else { mn = Vector2.Min(mn, w); mx = Vector2.Max(mx, w); }
            }
            if (!any) { Vector2 c = t.position; return Box(c, c); }
            return Box(mn, mx);
        }

        public static IEnumerable<Vector2> Corners(Vector2 center, Vector2 size)
        {
            var h = size * 0.5f;
            yield return center + new Vector2(-h.x, -h.y);
            yield return center + new Vector2(h.x, -h.y);
            yield return center + new Vector2(h.x, h.y);
            yield return center + new Vector2(-h.x, h.y);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Collider2D() => Physics2D.Register(this);
        internal override void OnCloned(Component source) => Physics2D.Register(this);

        internal virtual Shape2D GetShape() => Shape2D.FromLocalPoints(transform, new[] { offset });

        /// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = (Rigidbody2D)t.gameObject.GetComponent(typeof(Rigidbody2D));
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>Takes part in physics and queries: enabled, on an active object, on a simulated body (if any).</summary>
        internal bool Live
        {
            get
            {
                if (destroyed || !enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
                var rb = attachedRigidbody;
                return rb == null || rb.simulated;
            }
        }

        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results) => Physics2D.OverlapCollider(this, contactFilter, results);
        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results) => Physics2D.OverlapCollider(this, contactFilter, results);

        /// <summary>Sweeps this collider along the direction; hits sorted by distance, written to results.</summary>
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true)
            => Physics2D.Cast(this, direction, contactFilter, results, distance, ignoreSiblingColliders);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Shape2D GetShape() => Shape2D.FromLocalPoints(transform, Shape2D.Corners(offset, size));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Shape2D GetShape()
        {
            var s = transform.lossyScale;
            return Shape2D.Circle(transform.TransformPoint(offset), radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
        }
    }

    /// <summary>A capsule, taken as the box of its size.</summary>
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);
        public CapsuleDirection2D direction;
        internal override Shape2D GetShape() => Shape2D.FromLocalPoints(transform, Shape2D.Corners(offset, size));
    }

    /// <summary>A polygon, taken as the box around its points. Added to an object with a sprite, it takes the sprite's rectangle.</summary>
    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> _paths;

        List<Vector2[]> Paths
        {
            get
            {
                if (_paths == null) _paths = new List<Vector2[]> { DefaultPath() };
                return _paths;
            }
        }

        void Awake() { if (_paths == null) _paths = new List<Vector2[]> { DefaultPath() }; }

        Vector2[] DefaultPath()
        {
            foreach (var c in gameObject.GetComponents<Component>())
            {
                if (c.GetType().Name != "SpriteRenderer") continue;
                var sprite = c.GetType().GetProperty("sprite")?.GetValue(c) as Sprite ?? c.GetType().GetField("sprite")?.GetValue(c) as Sprite;
                if (sprite == null) break;
                float ppu = sprite.pixelsPerUnit;
                var mn = -sprite.pivot / ppu;
                var mx = (new Vector2(sprite.rect.width, sprite.rect.height) - sprite.pivot) / ppu;
                return new[] { mn, new Vector2(mx.x, mn.y), mx, new Vector2(mn.x, mx.y) };
            }
            return new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        }

        internal override Shape2D GetShape()
        {
            var pts = new List<Vector2>();
            foreach (var p in Paths) foreach (var v in p) pts.Add(v + offset);
            return Shape2D.FromLocalPoints(transform, pts);
        }

        internal override void OnCloned(Component source)
        {
            base.OnCloned(source);
            if (_paths != null) _paths = _paths.ConvertAll(p => (Vector2[])p.Clone());
        }
    }
}
