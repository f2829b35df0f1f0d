// Stand-in for Unity 2D physics: joints; a hinge holds its anchor on the connected body (or a world point) and its motor turns the body.
namespace UnityEngine
{
    public struct JointMotor2D
    {
        /// <summary>Degrees per second.</summary>
        public float motorSpeed;
        public float maxMotorTorque;
    }

    /// <summary>A joint on a body (the Rigidbody2D of its object) tied to the connected body, or to the world when there is none.</summary>
    public class Joint2D : Behaviour
    {
        Rigidbody2D _connectedBody;
        public Rigidbody2D connectedBody { get => _connectedBody; set { _connectedBody = value; Reconfigure(); } }
        /// <summary>When false (the default) the two bodies do not collide with each other.</summary>
        public bool enableCollision;

        public Joint2D() => Physics2D.Register(this);
        internal override void OnCloned(Component source) => Physics2D.Register(this);

        public Rigidbody2D attachedRigidbody => gameObject != null ? (Rigidbody2D)gameObject.GetComponent(typeof(Rigidbody2D)) : null;

        /// <summary>Runs in the physics step after the bodies have moved.</summary>
        internal virtual void Solve(float dt) { }
        internal virtual void Reconfigure() { }
    }

    public class AnchoredJoint2D : Joint2D
    {
        Vector2 _anchor;
        /// <summary>On this body, in its local space.</summary>
        public Vector2 anchor { get => _anchor; set { _anchor = value; Reconfigure(); } }
        /// <summary>On the connected body, in its local space; a world point when there is no connected body.</summary>
        public Vector2 connectedAnchor;
        /// <summary>When true, the connected anchor is set to where the anchor is whenever the joint is enabled, gets another body or another anchor.</summary>
        public bool autoConfigureConnectedAnchor = true;

        bool _configured;
        Rigidbody2D _configuredFor;

        internal Vector2 WorldAnchor => transform.TransformPoint(anchor);
        internal Vector2 WorldConnectedAnchor => connectedBody != null ? (Vector2)connectedBody.transform.TransformPoint(connectedAnchor) : connectedAnchor;

        void OnEnable() => Configure();
        internal override void Reconfigure() { if (gameObject != null) Configure(); }

        void Configure()
        {
            var other = connectedBody != null ? connectedBody : null;
            if (autoConfigureConnectedAnchor)
                connectedAnchor = other != null ? (Vector2)other.transform.InverseTransformPoint(WorldAnchor) : WorldAnchor;
            _configured = true;
            _configuredFor = other;
        }

        /// <summary>Moves the dynamic body (or both, by mass) so the anchors meet, and gives both anchors one velocity.</summary>
        internal override void Solve(float dt)
        {
            if (!isActiveAndEnabled) return;
            var body = attachedRigidbody;
            var other = connectedBody != null ? connectedBody : null;
            if (body == null || !body.Simulating || (other != null && !other.Simulating)) return;
            if (!_configured || !ReferenceEquals(_configuredFor, other)) Configure();

            bool bodyDynamic = body.bodyType == RigidbodyType2D.Dynamic, otherDynamic = other != null && other.bodyType == RigidbodyType2D.Dynamic;
            float ia = bodyDynamic ? 1f / body.mass : 0f, ib = otherDynamic ? 1f / other.mass : 0f;
            if (ia + ib > 0)
            {
                var gap = WorldConnectedAnchor - WorldAnchor;
                Physics2D.Translate(body, gap * (ia / (ia + ib)), null);
                if (otherDynamic) Physics2D.Translate(other, -gap * (ib / (ia + ib)), null);
                var rel = body.velocity - (other != null && other.bodyType != RigidbodyType2D.Static ? other.velocity : Vector2.zero);
                if (bodyDynamic) body.velocity -= rel * (ia / (ia + ib));
                if (otherDynamic) other.velocity += rel * (ib / (ia + ib));
            }
            SolveMotor(body, other, dt);
        }

        internal virtual void SolveMotor(Rigidbody2D body, Rigidbody2D other, float dt) { }
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        JointMotor2D _motor = new JointMotor2D { maxMotorTorque = 10000f };

        public bool useMotor;

        /// <summary>Setting the motor turns it on, as in Unity.</summary>
        public JointMotor2D motor { get => _motor; set { _motor = value; useMotor = true; } }

        /// <summary>
        /// As in Box2D's revolute joint, the motor drives the connected body's turn rate minus this body's
        /// to motorSpeed (so a positive speed turns this body clockwise), within maxMotorTorque.
        /// </summary>
        internal override void SolveMotor(Rigidbody2D body, Rigidbody2D other, float dt)
        {
            if (!useMotor) return;
            float otherSpeed = other != null ? other.angularVelocity : 0f;
            if (body.bodyType == RigidbodyType2D.Dynamic)
                body.angularVelocity = Mathf.MoveTowards(body.angularVelocity, otherSpeed - _motor.motorSpeed, _motor.maxMotorTorque * dt / body.inertia * Mathf.Rad2Deg);
            else if (other != null && other.bodyType == RigidbodyType2D.Dynamic)
                other.angularVelocity = Mathf.MoveTowards(other.angularVelocity, body.angularVelocity + _motor.motorSpeed, _motor.maxMotorTorque * dt / other.inertia * Mathf.Rad2Deg);
        }
    }
}
