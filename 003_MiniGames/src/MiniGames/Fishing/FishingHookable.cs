/*
 * Makes a floating object drift in water, latch onto the hook on contact and be caught when the
 * line is reeled in. Hooking works through a hinge joint to the hook's rigidbody. The static
 * OnAnyHook broadcast unhooks whatever was hooked before, so only the newest contact stays
 * attached. Drag, angular drag and gravity come from one of four tuned sets, chosen by hooked or
 * not and by water or air, and are reapplied whenever either flag changes. Air-tagged triggers
 * switch the object between water and air.
 */
using System;
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;
using MiniGames.Fishing;

namespace MiniGames.Fishing {
    public class FishingHookable : MonoBehaviour {
        public bool isHooked { get; private set; }
        /// <summary>
        /// Objects start in water until they enter an Air-tagged trigger.
        /// </summary>
        public bool isWater { get; private set; } = true; 

        public static Action OnAnyHook;
        public static Action<string> OnCatch;
        public string hookableName;

        public float driftAmount;
        public float driftFreq;
        public float randomFreq;
        public float hookedLinearDrag;
        public float hookedAngularDrag;
        public float hookedGravity;
        public float hookedAirLinearDrag;
        public float hookedAirAngularDrag;
        public float hookedAirGravity;

        public float notHookedLinearDrag;
        public float notHookedAngularDrag;
        public float notHookedGravity;
        public float notHookedAirLinearDrag;
        public float notHookedAirAngularDrag;
        public float notHookedAirGravity;

        public Collider2D hookCollider;

        Rigidbody2D _rigidbody;
        HingeJoint2D _hingeJoint;
        float _driftOffset;
        float _actualFreq;

        private void Awake() {
            _rigidbody = GetComponent<Rigidbody2D>();
            _hingeJoint = GetComponent<HingeJoint2D>();
            // A random phase in 0 to 2π keeps objects from bobbing in step.
            _driftOffset = UnityEngine.Random.value * Mathf.PI * 2;
            // With driftFreq 2 and randomFreq 0.5, the frequency lands between 1.5 and 2.5.
            _actualFreq = driftFreq + UnityEngine.Random.Range(-randomFreq, randomFreq);
        }

        private void Start() {
            UpdatePhysics();
        }

        private void OnEnable() {
            FishingHook.OnReelIn += HandleReelIn;
            OnAnyHook += HandleAnyHook;
        }

        private void OnDisable() {
            FishingHook.OnReelIn -= HandleReelIn;
            OnAnyHook -= HandleAnyHook;
        }

        private void FixedUpdate() {
            if (!isHooked && isWater) {
                // Only free objects in water bob; the force follows a sine of time, so the push
                // alternates up and down.
                _rigidbody.AddForce(Vector2.up * Mathf.Sin(Time.time * _actualFreq + _driftOffset) * driftAmount * Time.deltaTime);
            }
        }

        private void HandleReelIn() {
            if (isHooked) {
                // Destroy takes effect at the end of the frame, so the catch is still reported and
                // its sound played.
                Destroy(gameObject);
                OnCatch?.Invoke(hookableName);
                FishingAudio.instance.PlayOneShot("fishingGame_catch_", hookableName);
            }
            else {
                // Re-enabled on each reel-in for objects that are not hooked, undoing what Unhook
                // turned off.
                hookCollider.enabled = true;
            }
        }

        private void HandleAnyHook() {
            if (isHooked) {
                Unhook();
            }
        }

        public void Unhook() {
            isHooked = false;
            hookCollider.enabled = false;
            _hingeJoint.connectedBody = null;
            _hingeJoint.enabled = false;
            UpdatePhysics();
            FishingAudio.instance.PlayOneShot("fishingGame_unhook_", hookableName);
       }

        private void OnCollisionEnter2D(Collision2D collision) {
            if (collision.gameObject.CompareTag("Hook")) {
                // The broadcast goes out before this object sets isHooked, so only objects hooked
                // earlier let go.
                OnAnyHook?.Invoke();
                isHooked = true;
                _hingeJoint.connectedBody = collision.rigidbody;
                _hingeJoint.enabled = true;
                UpdatePhysics();
                FishingAudio.instance.PlayOneShot("fishingGame_hook_", hookableName);
            }
        }

        private void OnTriggerEnter2D(Collider2D collision) {
            if (collision.CompareTag("Air")) {
                SetWater(false);
                FishingAudio.instance.PlayOneShot("fishingGame_pullUp_", null);
            }
        }

        private void OnTriggerExit2D(Collider2D collision) {
            if (collision.CompareTag("Air")) {
                SetWater(true);
                FishingAudio.instance.PlayOneShot("fishingGame_splash_", null);
            }
        }

        void SetWater(bool isWater) {
            this.isWater = isWater;
            UpdatePhysics();
        }

        /// <summary>
        /// Example: a hooked object that enters an Air trigger switches to the hookedAir values.
        /// </summary>
        void UpdatePhysics() {
            if (isHooked) {
                if (isWater) {
                    _rigidbody.drag = hookedLinearDrag;
                    _rigidbody.angularDrag = hookedAngularDrag;
                    _rigidbody.gravityScale = hookedGravity;
                }
                else {
                    _rigidbody.drag = hookedAirLinearDrag;
                    _rigidbody.angularDrag = hookedAirAngularDrag;
                    _rigidbody.gravityScale = hookedAirGravity;
                }
            }
            else {
                if (isWater) {
                    _rigidbody.gravityScale = notHookedGravity;
                    _rigidbody.drag = notHookedLinearDrag;
                    _rigidbody.angularDrag = notHookedAngularDrag;
                }
                else {
                    _rigidbody.gravityScale = notHookedAirGravity;
                    _rigidbody.drag = notHookedAirLinearDrag;
                    _rigidbody.angularDrag = notHookedAirAngularDrag;
                }
            }
        }
    }
}
