// Stand-in for Unity 2D physics: Rigidbody2D (velocity, gravity, drag, forces, torque; stepped by Physics2D) and the 3D Rigidbody's velocity.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4,
        FreezePosition = FreezePositionX | FreezePositionY, FreezeAll = FreezePosition | FreezeRotation
    }

    /// <summary>A 2D body: Physics2D's step moves its transform by its velocity (gravity and drag for a dynamic body).</summary>
    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        /// <summary>Degrees per second, counter-clockwise positive.</summary>
        public float angularVelocity;
        public float gravityScale = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints2D constraints;
        public CollisionDetectionMode2D collisionDetectionMode;
        public bool simulated = true;

        float _mass = 1f;
        float _rotation;                    // unwrapped degrees, kept in step with the transform
        internal Vector2 force;             // accumulated until the next step
        internal float torque;
        internal Vector2? movePosition;
        internal float? moveRotation;

        public Rigidbody2D() => Physics2D.Register(this);
        internal override void OnCloned(Component source) => Physics2D.Register(this);

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        public float mass { get => _mass; set => _mass = Mathf.Max(value, 0.0001f); }

        public Vector2 position
        {
            get => transform.position;
            set { var p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }

        /// <summary>Degrees about z; not wrapped to 0..360 (turning on past 360 keeps counting, as Unity does).</summary>
        public float rotation
        {
            get { _rotation += Mathf.DeltaAngle(_rotation, transform.eulerAngles.z); return _rotation; }
            set
            {
                float delta = value - rotation;
                _rotation = value;
                transform.rotation = Quaternion.AngleAxis(delta, Vector3.forward) * transform.rotation;
            }
        }

        internal Vector2 worldCenterOfMass => position;

        /// <summary>Rotational inertia from the body's colliders (their world bounds as a box, or a circle).</summary>
        internal float inertia
        {
            get
            {
                bool any = false; Vector2 min = default, max = default; float circle = -1;
                foreach (var c in Physics2D.CollidersOf(this))
                {
                    if (c.isTrigger) continue;
                    var s = c.GetShape();
                    if (!any) { min = s.min; max = s.max; any = true; circle = s.circle ? s.radius : -1; }
                    else { min = Vector2.Min(min, s.min); max = Vector2.Max(max, s.max); circle = -1; }
                }
                if (!any) return _mass / 6f;
                if (circle > 0) return Mathf.Max(_mass * circle * circle * 0.5f, 1e-4f);
                var size = max - min;
                return Mathf.Max(_mass * (size.x * size.x + size.y * size.y) / 12f, 1e-4f);
            }
        }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += f / _mass;
            else force += f;
        }

        public void AddForceAtPosition(Vector2 f, Vector2 worldPosition, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            AddForce(f, mode);
            var r = worldPosition - worldCenterOfMass;
            AddTorque(r.x * f.y - r.y * f.x, mode);
        }

        /// <summary>Torque in newton-metres; the body turns by torque / inertia (radians, shown in degrees).</summary>
        public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) angularVelocity += t / inertia * Mathf.Rad2Deg;
            else torque += t;
        }

        /// <summary>Turns the body to the angle (degrees) during the next physics step.</summary>
        public void MoveRotation(float angle) => moveRotation = angle;

        internal bool Simulating => simulated && !destroyed && gameObject != null && gameObject.activeInHierarchy;
    }

    /// <summary>The 3D body, as far as the game uses it: the physics step moves its transform by its velocity.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public Rigidbody() => Physics2D.Register(this);
        internal override void OnCloned(Component source) => Physics2D.Register(this);
    }
}
