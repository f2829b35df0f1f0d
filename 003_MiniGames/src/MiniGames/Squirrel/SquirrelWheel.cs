/*
 * Drives a hinge motor at targetSpeed, minus a correction from the wheel's angle offset to
 * targetRigidbody.
 */
using UnityEngine;

namespace MiniGames.Squirrel {
    public class SquirrelWheel : MonoBehaviour
    {
        public HingeJoint2D wheelJoint;
        public Rigidbody2D targetRigidbody;
        public Rigidbody2D wheelRigidbody;

        public float targetSpeed;
        public float catchUpSpeed;

        public bool bootWheel;
        
        private float angleOffset;
        private void Update() {
            if (!bootWheel) {
                // The offset is wrapped into [-22.5, 22.5), or [-90, 90) for bootWheel; e.g. 50
                // against 0 gives 5, and with catchUpSpeed 2 the motor runs 10 below targetSpeed.
                angleOffset = Mathf.Repeat(wheelRigidbody.rotation - targetRigidbody.rotation + 22.5f, 45f) - 22.5f;
            }
            else {
                angleOffset = Mathf.Repeat(wheelRigidbody.rotation - targetRigidbody.rotation + 90f, 180f) - 90;
            }

            angleOffset *= catchUpSpeed;

            var m = wheelJoint.motor;
            m.motorSpeed = targetSpeed - angleOffset;
            wheelJoint.motor = m;
        }
    }
}
