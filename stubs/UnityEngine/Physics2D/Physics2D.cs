// Stand-in for Unity 2D physics: Physics2D's fixed step (gravity, movement, push-out along the contact normal, joints, trigger and collision messages) and its overlap, ray and cast queries with layer masks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        internal bool Accepts(Collider2D c) => (useTriggers || !c.isTrigger) && (!useLayerMask || Physics2D.InMask(c, layerMask));
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        /// <summary>The hit's distance as a part of the query's distance (0 for an endless query).</summary>
        public float fraction;
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    /// <summary>What OnCollision*2D receives: seen from the receiver, `collider` is the other one.</summary>
    public class Collision2D
    {
        /// <summary>
        /// Carries no contact points or contact normal, unlike Unity's Collision2D, which gives
        /// them through contacts, contactCount and GetContact.
        /// </summary>
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        /// <summary>The other body's velocity minus the receiver's, taken before the contact stopped them.</summary>
        public Vector2 relativeVelocity { get; internal set; }
        /// <summary>The other body's object, else the other collider's (still given after that object was destroyed, for the exit message).</summary>
        public GameObject gameObject => !ReferenceEquals(rigidbody, null) ? rigidbody.gameObject : collider?.gameObject;
        public Transform transform => gameObject?.transform;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector2 gravity = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers = true;

        /// <summary>Shapes this close count as touching for contact messages (Unity's default contact offset).</summary>
        const float Skin = 0.01f;

        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Joint2D> joints = new List<Joint2D>();
        static readonly List<Rigidbody> bodies3D = new List<Rigidbody>();

        internal class Entry { public Collider2D col; public Rigidbody2D rb; public Shape2D shape; }
        class Contact { public Collider2D a, b; public Rigidbody2D ra, rb; public bool trigger; }

        static Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();
        /// <summary>Velocity of the higher-id collider's body minus the lower-id one's, when the pair first met this step.</summary>
        static readonly Dictionary<(int, int), Vector2> impacts = new Dictionary<(int, int), Vector2>();
        /// <summary>Solid pairs pushed apart in this step: they touched, even if they have moved apart by its end.</summary>
        static readonly Dictionary<(int, int), (Collider2D a, Collider2D b)> touched = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        static Physics2D()
        {
            Engine.onFixedStep += Step;
            Engine.onReset += Clear;
        }

        internal static void Register(Component c)
        {
            switch (c)
            {
                case Rigidbody2D b: bodies.Add(b); break;
                case Collider2D col: colliders.Add(col); break;
                case Joint2D j: joints.Add(j); break;
                case Rigidbody r: bodies3D.Add(r); break;
            }
        }

        static void Clear()
        {
            bodies.Clear(); colliders.Clear(); joints.Clear(); bodies3D.Clear(); contacts.Clear(); impacts.Clear(); touched.Clear();
            gravity = new Vector2(0, -9.81f);
            queriesHitTriggers = true;
        }

        internal static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        internal static IEnumerable<Collider2D> CollidersOf(Rigidbody2D rb)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                var c = colliders[i];
                if (c.Live && c.attachedRigidbody == rb) yield return c;
            }
        }

        static (int, int) Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        // ---- queries ---------------------------------------------------------------------

        /// <summary>Live colliders on the layers of the mask (triggers only if queriesHitTriggers), with their shapes.</summary>
        static IEnumerable<(Collider2D col, Shape2D shape)> Query(int layerMask)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                var c = colliders[i];
                if (!c.Live || !InMask(c, layerMask) || (c.isTrigger && !queriesHitTriggers)) continue;
                // Every shape here is an axis-aligned box or a circle, so a rotated box, a capsule
                // or a polygon is tested by the box around it. Unity tests their exact outlines,
                // so these queries can report hits near corners that Unity would not.
                yield return (c, c.GetShape());
            }
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
            => Query(layerMask).Where(q => Contains(q.shape, point)).Select(q => q.col).FirstOrDefault();

        public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask = DefaultRaycastLayers)
            => Fill(Query(layerMask).Where(q => Contains(q.shape, point)).Select(q => q.col), results);

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            var circle = Shape2D.Circle(point, radius);
            return Query(layerMask).Where(q => Separation(circle, q.shape) < 0).Select(q => q.col).FirstOrDefault();
        }

        /// <summary>The capsule is taken as the box of its size, turned by the angle (degrees) and bounded.</summary>
        public static Collider2D[] OverlapCapsuleAll(Vector2 point, Vector2 size, CapsuleDirection2D direction, float angle, int layerMask = DefaultRaycastLayers)
        {
            // The direction argument is never read, and the turned box is bounded again before
            // testing. The query is therefore a plain box, whereas Unity tests a capsule with
            // rounded ends along that direction.
            var turn = Quaternion.AngleAxis(angle, Vector3.forward);
            var corners = Shape2D.Corners(Vector2.zero, size).Select(c => point + (Vector2)(turn * (Vector3)c)).ToArray();
            var box = Shape2D.Box(corners.Aggregate(Vector2.Min), corners.Aggregate(Vector2.Max));
            return Query(layerMask).Where(q => Separation(box, q.shape) < 0).Select(q => q.col).ToArray();
        }

        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
            => Fill(Overlapping(collider, contactFilter), results);

        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            results.AddRange(Overlapping(collider, contactFilter));
            return results.Count;
        }

        /// <summary>Colliders that overlap this one (not itself, nor others on its body) and pass the filter.</summary>
        static IEnumerable<Collider2D> Overlapping(Collider2D collider, ContactFilter2D filter)
        {
            if (collider == null || !collider.Live) yield break;
            var me = collider.GetShape();
            var rb = collider.attachedRigidbody;
            for (int i = 0; i < colliders.Count; i++)
            {
                var c = colliders[i];
                if (c == collider || !c.Live || !filter.Accepts(c)) continue;
                if (rb != null && c.attachedRigidbody == rb) continue;
                if (Separation(me, c.GetShape()) < 0) yield return c;
            }
        }

        /// <summary>The first collider along the ray; a ray that starts inside one hits it at distance 0 with the normal against the ray.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D();
            if (dir == Vector2.zero) return best;
            float bestT = float.PositiveInfinity;
            foreach (var q in Query(layerMask))
            {
                if (!RayShape(origin, dir, q.shape, out float t, out Vector2 n) || t > distance || t >= bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = q.col, point = origin + dir * t, normal = n, distance = t, fraction = Fraction(t, distance) };
            }
            return best;
        }

        /// <summary>Sweeps a collider's shape (its box; circle against circle as circles) along a direction.</summary>
        internal static int Cast(Collider2D collider, Vector2 direction, ContactFilter2D filter, RaycastHit2D[] results, float distance, bool ignoreSiblingColliders)
        {
            var dir = direction.normalized;
            if (collider == null || !collider.Live || dir == Vector2.zero) return 0;
            var me = collider.GetShape();
            var half = (me.max - me.min) * 0.5f;
            var rb = collider.attachedRigidbody;
            var hits = new List<RaycastHit2D>();
            for (int i = 0; i < colliders.Count; i++)
            {
                var c = colliders[i];
                if (c == collider || !c.Live || !filter.Accepts(c)) continue;
                if (ignoreSiblingColliders && rb != null && c.attachedRigidbody == rb) continue;
                var s = c.GetShape();
                if (Penetration(me, s, out Vector2 pn, out _))
                {
                    hits.Add(new RaycastHit2D { collider = c, point = ClosestPoint(s, me.center), normal = pn, distance = 0, fraction = 0 });
                    continue;
                }
                // Against a box target, the mover is treated as a box grown by half its own
                // extent. A moving circle is therefore swept as its square bounds and meets box
                // corners earlier than Unity's round cast would.
                var grown = me.circle && s.circle ? Shape2D.Circle(s.center, s.radius + me.radius) : Shape2D.Box(s.min - half, s.max + half);
                if (!RayShape(me.center, dir, grown, out float t, out Vector2 n) || t > distance) continue;
                hits.Add(new RaycastHit2D { collider = c, point = ClosestPoint(s, me.center + dir * t), normal = n, distance = t, fraction = Fraction(t, distance) });
            }
            return Fill(hits.OrderBy(h => h.distance), results);
        }

        static float Fraction(float t, float distance) => float.IsInfinity(distance) || distance <= 0 ? 0 : t / distance;

        static int Fill<T>(IEnumerable<T> items, T[] results)
        {
            int n = 0;
            foreach (var item in items)
            {
                if (n >= results.Length) break;
                results[n++] = item;
            }
            return n;
        }

        // ---- geometry --------------------------------------------------------------------

        internal static bool Contains(Shape2D s, Vector2 p)
            => s.circle ? (p - s.center).sqrMagnitude <= s.radius * s.radius
                        : p.x >= s.min.x && p.x <= s.max.x && p.y >= s.min.y && p.y <= s.max.y;

        static Vector2 ClosestPoint(Shape2D s, Vector2 p)
        {
            if (!s.circle) return Vector2.Max(s.min, Vector2.Min(s.max, p));
            var d = p - s.center;
            return d.sqrMagnitude <= s.radius * s.radius ? p : s.center + d.normalized * s.radius;
        }

        /// <summary>Signed distance between two shapes: negative when they overlap.</summary>
        static float Separation(Shape2D a, Shape2D b)
        {
            if (a.circle && b.circle) return (a.center - b.center).magnitude - a.radius - b.radius;
            if (a.circle || b.circle)
            {
                var c = a.circle ? a : b; var box = a.circle ? b : a;
                var p = ClosestPoint(box, c.center);
                var d = c.center - p;
                if (d.sqrMagnitude > 1e-12f) return d.magnitude - c.radius;
                float inside = Mathf.Min(Mathf.Min(c.center.x - box.min.x, box.max.x - c.center.x), Mathf.Min(c.center.y - box.min.y, box.max.y - c.center.y));
                return -inside - c.radius;
            }
            return Mathf.Max(Mathf.Max(b.min.x - a.max.x, a.min.x - b.max.x), Mathf.Max(b.min.y - a.max.y, a.min.y - b.max.y));
        }

        /// <summary>If a overlaps b: the normal to push a out along (from b towards a) and the depth.</summary>
        static bool Penetration(Shape2D a, Shape2D b, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero; depth = 0;
            if (a.circle && b.circle)
            {
                var d = a.center - b.center; float dist = d.magnitude;
                depth = a.radius + b.radius - dist;
                normal = dist > 1e-6f ? d / dist : Vector2.up;
                return depth > 0;
            }
            if (a.circle) return CircleOutOfBox(a, b, out normal, out depth);
            if (b.circle) { bool hit = CircleOutOfBox(b, a, out normal, out depth); normal = -normal; return hit; }
            float left = a.max.x - b.min.x, right = b.max.x - a.min.x, down = a.max.y - b.min.y, up = b.max.y - a.min.y;
            if (left <= 0 || right <= 0 || down <= 0 || up <= 0) return false;
            float ox = Mathf.Min(left, right), oy = Mathf.Min(down, up);
            if (ox < oy) { depth = ox; normal = new Vector2(left < right ? -1 : 1, 0); }
            else { depth = oy; normal = new Vector2(0, down < up ? -1 : 1); }
            return true;
        }

        static bool CircleOutOfBox(Shape2D c, Shape2D box, out Vector2 normal, out float depth)
        {
            var p = ClosestPoint(box, c.center);
            var d = c.center - p;
            float dist = d.magnitude;
            if (dist > 1e-6f) { normal = d / dist; depth = c.radius - dist; return depth > 0; }
            float l = c.center.x - box.min.x, r = box.max.x - c.center.x, b = c.center.y - box.min.y, t = box.max.y - c.center.y;
            float m = Mathf.Min(Mathf.Min(l, r), Mathf.Min(b, t));
            normal = m == t ? Vector2.up : m == b ? Vector2.down : m == l ? Vector2.left : Vector2.right;
            depth = m + c.radius;
            return true;
        }

        /// <summary>Ray (unit direction) against a shape: entry distance and surface normal; from inside, 0 and against the ray.</summary>
        static bool RayShape(Vector2 o, Vector2 d, Shape2D s, out float t, out Vector2 normal)
        {
            t = 0; normal = -d;
            if (Contains(s, o)) return true;
            if (s.circle)
            {
                var m = o - s.center;
                float b = Vector2.Dot(m, d), c = m.sqrMagnitude - s.radius * s.radius, disc = b * b - c;
                if (b > 0 || disc < 0) return false;
                t = -b - Mathf.Sqrt(disc);
                normal = (o + d * t - s.center).normalized;
                return true;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = o[axis], da = d[axis], mn = s.min[axis], mx = s.max[axis];
                if (Mathf.Abs(da) < 1e-9f)
                {
                    if (oa < mn || oa > mx) return false;
                    continue;
                }
                float t1 = (mn - oa) / da, t2 = (mx - oa) / da;
                var n = Vector2.zero; n[axis] = da > 0 ? -1 : 1;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) { tmin = t1; normal = n; }
                tmax = Mathf.Min(tmax, t2);
            }
            if (tmin > tmax || tmin < 0) return false;
            t = tmin;
            return true;
        }

        // ---- the step ----------------------------------------------------------------------

        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            if (dt <= 0) return;
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            joints.RemoveAll(j => j.destroyed);
            bodies3D.RemoveAll(b => b.destroyed);

            foreach (var r in bodies3D.ToArray())
                if (r.gameObject != null && r.gameObject.activeInHierarchy) r.transform.position += r.velocity * dt;

            var live = bodies.Where(b => b.Simulating).ToList();
            foreach (var b in live) Integrate(b, dt);

            // the shapes of every live collider, by body
            var entries = colliders.Where(c => c.Live).Select(c => new Entry { col = c, rb = c.attachedRigidbody }).ToList();
            foreach (var e in entries) e.shape = e.col.GetShape();
            var byBody = entries.Where(e => e.rb != null).GroupBy(e => e.rb).ToDictionary(g => g.Key, g => g.ToList());
            var solids = entries.Where(e => !e.col.isTrigger).ToList();
            var unlinked = JointLinks();

            foreach (var b in live)
            {
                if (b.bodyType != RigidbodyType2D.Dynamic) continue;
                byBody.TryGetValue(b, out var mine);
                var mySolids = mine?.Where(e => !e.col.isTrigger).ToList();
                if (mySolids == null || mySolids.Count == 0) { Translate(b, b.velocity * dt, null); continue; }
                // sub-steps no longer than half the smallest collider, so that a fast body does not pass through
                float small = mySolids.Min(e => Mathf.Min(e.shape.max.x - e.shape.min.x, e.shape.max.y - e.shape.min.y)) * 0.5f;
                int n = Mathf.Clamp(Mathf.CeilToInt((b.velocity * dt).magnitude / Mathf.Max(small, 0.02f)), 1, 20);
                for (int i = 0; i < n; i++)
                {
                    Translate(b, b.velocity * (dt / n), mine);
                    Resolve(b, mySolids, solids, byBody, unlinked);
                }
            }

            foreach (var j in joints.ToArray()) j.Solve(dt);

            foreach (var e in entries) if (!e.col.destroyed) e.shape = e.col.GetShape();
            UpdateContacts(entries, unlinked);
            impacts.Clear();
            touched.Clear();
        }

        static void Integrate(Rigidbody2D b, float dt)
        {
            if (b.bodyType == RigidbodyType2D.Dynamic)
            {
                b.velocity += (gravity * b.gravityScale + b.force / b.mass) * dt;
                b.velocity *= 1f / (1f + b.drag * dt);
                if (b.torque != 0) b.angularVelocity += b.torque / b.inertia * Mathf.Rad2Deg * dt;
                b.angularVelocity *= 1f / (1f + b.angularDrag * dt);
                if ((b.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) b.velocity.x = 0;
                if ((b.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) b.velocity.y = 0;
                if ((b.constraints & RigidbodyConstraints2D.FreezeRotation) != 0) b.angularVelocity = 0;
            }
            b.force = Vector2.zero;
            b.torque = 0;
            if (b.bodyType == RigidbodyType2D.Static) { b.movePosition = null; b.moveRotation = null; return; }

            if (b.moveRotation.HasValue) { b.rotation = b.moveRotation.Value; b.moveRotation = null; }
            else if (b.angularVelocity != 0) b.rotation += b.angularVelocity * dt;
            if (b.movePosition.HasValue) { b.position = b.movePosition.Value; b.movePosition = null; }
            else if (b.bodyType == RigidbodyType2D.Kinematic) b.position += b.velocity * dt;
        }

        /// <summary>Moves a body (frozen axes stay) and refreshes the shapes of its colliders.</summary>
        internal static void Translate(Rigidbody2D b, Vector2 d, List<Entry> shapes)
        {
            if ((b.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) d.x = 0;
            if ((b.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) d.y = 0;
            if (d == Vector2.zero) return;
            b.transform.position += (Vector3)d;
            if (shapes != null) foreach (var e in shapes) e.shape = e.col.GetShape();
        }

        static void Resolve(Rigidbody2D b, List<Entry> mine, List<Entry> solids, Dictionary<Rigidbody2D, List<Entry>> byBody, HashSet<(Rigidbody2D, Rigidbody2D)> unlinked)
        {
            for (int pass = 0; pass < 4; pass++)
            {
                bool any = false;
                foreach (var m in mine)
                {
                    foreach (var o in solids)
                    {
                        var other = o.rb;
                        if (other == b || (other != null && unlinked.Contains((b, other)))) continue;
                        if (!Penetration(m.shape, o.shape, out Vector2 n, out float depth)) continue;
                        any = true;
                        bool otherDynamic = other != null && other.bodyType == RigidbodyType2D.Dynamic;
                        Vector2 vo = other != null && other.bodyType != RigidbodyType2D.Static ? other.velocity : Vector2.zero;
                        var key = Key(m.col, o.col);
                        if (!impacts.ContainsKey(key))
                            impacts[key] = m.col.GetInstanceID() < o.col.GetInstanceID() ? vo - b.velocity : b.velocity - vo;
                        touched[key] = (m.col, o.col);

                        float invA = 1f / b.mass, invB = otherDynamic ? 1f / other.mass : 0f, share = invA / (invA + invB);
                        Translate(b, n * (depth * share), byBody[b]);
                        if (otherDynamic) Translate(other, -n * (depth * (1 - share)), byBody[other]);

                        // A contact removes only the approaching part of the velocity along the
                        // normal, with no bounciness, no friction and no turning. A body here
                        // slides freely along a surface, whereas Unity applies the physics
                        // material's friction (0.4 by default) and bounciness and lets contacts
                        // spin bodies.
                        float vn = Vector2.Dot(b.velocity - vo, n);
                        if (vn < 0)
                        {
                            float j = -vn / (invA + invB);
                            b.velocity += n * (j * invA);
                            if (otherDynamic) other.velocity -= n * (j * invB);
                        }
                    }
                }
                if (!any) break;
            }
        }

        /// <summary>Body pairs held by an enabled joint that does not let them collide (both orders).</summary>
        static HashSet<(Rigidbody2D, Rigidbody2D)> JointLinks()
        {
            var set = new HashSet<(Rigidbody2D, Rigidbody2D)>();
            foreach (var j in joints)
            {
                if (j.enableCollision || !j.isActiveAndEnabled || j.connectedBody == null) continue;
                var body = j.attachedRigidbody;
                if (body == null) continue;
                set.Add((body, j.connectedBody));
                set.Add((j.connectedBody, body));
            }
            return set;
        }

        // ---- contacts and messages ---------------------------------------------------------

        static void UpdateContacts(List<Entry> entries, HashSet<(Rigidbody2D, Rigidbody2D)> unlinked)
        {
            var current = new Dictionary<(int, int), Contact>();
            var sorted = entries.Where(e => !e.col.destroyed && e.col.Live).OrderBy(e => e.shape.min.x).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                var a = sorted[i];
                for (int k = i + 1; k < sorted.Count && sorted[k].shape.min.x <= a.shape.max.x + Skin; k++)
                {
                    var b = sorted[k];
                    if (a.rb == null && b.rb == null) continue;
                    if (a.rb == b.rb) continue;
                    if (a.rb != null && b.rb != null && unlinked.Contains((a.rb, b.rb))) continue;
                    bool trigger = a.col.isTrigger || b.col.isTrigger;
                    if (!trigger && a.rb?.bodyType != RigidbodyType2D.Dynamic && b.rb?.bodyType != RigidbodyType2D.Dynamic) continue;
                    if (Separation(a.shape, b.shape) >= (trigger ? 0 : Skin)) continue;
                    current[Key(a.col, b.col)] = new Contact { a = a.col, b = b.col, ra = a.rb, rb = b.rb, trigger = trigger };
                }
            }

            foreach (var t in touched)
                if (!current.ContainsKey(t.Key) && t.Value.a.Live && t.Value.b.Live)
                    current[t.Key] = new Contact { a = t.Value.a, b = t.Value.b, ra = t.Value.a.attachedRigidbody, rb = t.Value.b.attachedRigidbody };
            var previous = contacts;
            contacts = current;
            foreach (var pair in current.ToList())
                Send(pair.Key, pair.Value, previous.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in previous)
                if (!current.ContainsKey(pair.Key)) Send(pair.Key, pair.Value, "Exit");
        }

        static void Send((int, int) key, Contact c, string phase)
        {
            string message = (c.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            // b's velocity minus a's: at the impact if the pair met in this step's push-out, else as they are now
            Vector2 rel;
            if (impacts.TryGetValue(key, out var impact)) rel = c.a.GetInstanceID() < c.b.GetInstanceID() ? impact : -impact;
            else rel = Velocity(c.rb) - Velocity(c.ra);
            SendSide(c.a, c.ra, c.b, c.rb, message, c.trigger, rel);
            SendSide(c.b, c.rb, c.a, c.ra, message, c.trigger, -rel);
        }

        static Vector2 Velocity(Rigidbody2D rb) => rb != null && !rb.destroyed ? rb.velocity : Vector2.zero;

        /// <summary>To every MonoBehaviour on the collider's object and on its body's object (if another), even disabled ones, as Unity does.</summary>
        static void SendSide(Collider2D self, Rigidbody2D selfRb, Collider2D other, Rigidbody2D otherRb, string message, bool trigger, Vector2 relative)
        {
            object arg = trigger ? (object)other
                : new Collision2D { collider = other, otherCollider = self, rigidbody = otherRb, otherRigidbody = selfRb, relativeVelocity = relative };
            var go = self.gameObject;
            var bodyGo = selfRb != null ? selfRb.gameObject : null;
            foreach (var target in new[] { go, ReferenceEquals(bodyGo, go) ? null : bodyGo })
            {
                if (target == null || !target.activeInHierarchy) continue;
                foreach (var mb in target.GetComponents<MonoBehaviour>())
                    if (target.activeInHierarchy && !mb.destroyed) Messages.Invoke(mb, message, arg);
            }
        }
    }
}
