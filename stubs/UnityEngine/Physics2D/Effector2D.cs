// Stand-in for the Unity engine's 2D effectors: a point effector pushes the bodies its collider overlaps away from its centre each physics step.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Effector2D : Behaviour
    {
        public bool useColliderMask;
        public int colliderMask = -1;
    }

    public class PointEffector2D : Effector2D
    {
        public float forceMagnitude;

        readonly List<Collider2D> _hits = new List<Collider2D>();

        void FixedUpdate()
        {
            var own = GetComponent<Collider2D>();
            if (own == null || !own.enabled) return;
            var filter = new ContactFilter2D { useTriggers = true, useLayerMask = useColliderMask, layerMask = colliderMask };
            own.OverlapCollider(filter, _hits);
            Vector2 centre = transform.position;
            foreach (var hit in _hits)
            {
                var body = hit.attachedRigidbody;
                if (body == null || body.bodyType != RigidbodyType2D.Dynamic) continue;
                Vector2 away = body.position - centre;
                body.AddForce((away.sqrMagnitude > 0 ? away.normalized : Vector2.up) * forceMagnitude);
            }
        }
    }
}
