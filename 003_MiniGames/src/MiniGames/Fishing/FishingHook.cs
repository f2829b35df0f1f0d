/*
 * Controls the thrown hook as a state machine driven by the A button. Holding charges, releasing
 * throws, and holding again reels the hook back until it reaches the rod and resets. Update reads
 * input and advances states by time, while FixedUpdate applies reel forces and gravity while the
 * line is out. Water triggers swap between underwater and above-water physics. Other scripts read
 * the static instance and its isReeling, state and isWater values, and listen to the static events
 * for charge, throw, water entry and reel-in.
 */
using UnityEngine;
using DG.Tweening;
using Rewired;

namespace MiniGames.Fishing
{
    public class FishingHook : MonoBehaviour
    {
        /// <summary>
        /// States run ready, charging, throwing, reel, then reelAfterHitWater, and back to ready.
        /// Reel becomes reelAfterHitWater on the first physics step the button is held, not on
        /// water contact.
        /// </summary>
        public enum State
        {
            ready,
            charging,
            throwing,
            reel,
            reelAfterHitWater
        }

        public static System.Action OnReelIn;
        public static System.Action<float> OnUpdateCharge;
        public static System.Action OnThrow;
        public static System.Action OnHitWater;
        public static FishingHook instance;

        [Header("Ready")]
        public float throwableGravity;
        public float throwableLinearDrag;
        public float throwableAngularDrag;
        /// <summary>
        /// rodJoint holds the hook on the rod while ready; Throw disables it and entering ready
        /// enables it again.
        /// </summary>
        public HingeJoint2D rodJoint;

        [Header("Charging")]
        public float minimumCharge;
        public float chargeTime;

        [Header("Throwing")]
        public float throwTime;
        public Vector2 throwForce;
        public float throwTorque;
        public Transform throwPosition;

        [Header("Reeling")]
        public float reelForceWater;
        public float reelForceAir;
        public Transform reelAnchor;
        public Transform rodPosition;
        /// <summary>
        /// Reeling ends once the rod-to-anchor distance drops below this.
        /// </summary>
        public float distToThrowable;

        [Header("Over Water Physics")]
        public float overWaterGravity;
        public float overWaterLinearDrag;
        public float overWaterAngularDrag;

        [Header("Under Water Physics")]
        public float underWaterGravity;
        public float underWaterLinearDrag;
        public float underWaterAngularDrag;

        [HideInInspector]
        public Rigidbody2D _rigidbody;

        public bool isReeling { get; private set; }
        public State state { get; private set; }
        public bool isWater { get; private set; }

        private float _stateTime;
        /// <summary>
        /// Charge ratio captured on release. It is not capped until Throw clamps it.
        /// </summary>
        private float _chargeAmount;

        #region Unity Methods

        private void Awake()
        {
            instance = this;
            _rigidbody = GetComponent<Rigidbody2D>();

            // state starts at the enum default ready, so this call runs the ready setup on the
            // hook's initial physics.
            SetState(State.ready);
        }

        private void Update()
        {
            // _stateTime counts seconds since the last SetState, which resets it, so every timed
            // check here measures time within the current state.
            _stateTime += Time.deltaTime;

            switch (state)
            {
                case State.ready:
                    if (ReInput.players.GetPlayer(0).GetButtonDown("A"))
                    {
                        Charge();
                    }

                    break;

                case State.charging:
                    // The charge meter receives the raw ratio, which passes 1 if the button is
                    // held longer than chargeTime.
                    OnUpdateCharge?.Invoke(_stateTime / chargeTime);

                    if (ReInput.players.GetPlayer(0).GetButtonUp("A"))
                    {
                        _chargeAmount = _stateTime / chargeTime;

                        SetState(State.throwing);
                    }

                    break;

                case State.throwing:
                    // During throwing, the reported charge falls linearly from the captured amount
                    // to 0 over throwTime: 0.8 at the start becomes 0.4 halfway.
                    OnUpdateCharge?.Invoke((1 - _stateTime / throwTime) * _chargeAmount);

                    if (_stateTime >= throwTime)
                    {
                        // The clamp keeps a quick tap from throwing weaker than minimumCharge and
                        // a long hold from exceeding full force.
                        Throw(Mathf.Clamp(_chargeAmount, minimumCharge, 1));
                    }

                    break;

                case State.reel:
                case State.reelAfterHitWater:
                    float distance = (rodPosition.position - reelAnchor.position).magnitude;

                    // The 0.25-second grace keeps the hook from counting as reeled in right after
                    // the throw, while it is still near the rod.
                    if (_stateTime > 0.25f && distance < distToThrowable)
                    {
                        OnReelIn?.Invoke();

                        SetState(State.ready);
                    }

                    break;
            }
        }

        private void FixedUpdate()
        {
            switch (state)
            {
                case State.ready:
                case State.charging:
                case State.throwing:
                    break;

                case State.reel:
                case State.reelAfterHitWater:
                    // Holding the button in water sets gravity to 0, so only the reel force moves
                    // the hook. Letting go restores the gravity for the current medium.
                    if (ReInput.players.GetPlayer(0).GetButton("A"))
                    {
                        if (isWater)
                        {
                            _rigidbody.gravityScale = 0f;
                        }

                        isReeling = true;
                        Reel();
                    }
                    else
                    {
                        isReeling = false;

                        if (isWater)
                        {
                            _rigidbody.gravityScale = underWaterGravity;
                        }
                        else
                        {
                            _rigidbody.gravityScale = overWaterGravity;
                        }
                    }

                    // Out of water after reeling has begun, any velocity component pointing away
                    // from the rod is cancelled by an impulse at the anchor, so the line can't
                    // lengthen. Mass 1 and an outward speed of 3 give an impulse of 3 toward the
                    // rod, leaving that component at 0.
                    if (!isWater)
                    {
                        if (state == State.reelAfterHitWater)
                        {
                            Vector3 direction = (rodPosition.position - reelAnchor.position).normalized;
                            float velocity = Vector3.Dot(_rigidbody.velocity, direction);

                            if (velocity < 0)
                            {
                                _rigidbody.AddForceAtPosition(-direction * _rigidbody.mass * velocity, reelAnchor.position, ForceMode2D.Impulse);
                            }
                        }
                    }

                    break;
            }
        }

        #endregion

        private void Reel()
        {
            // The force points from the anchor to the rod and is applied at the anchor point, so
            // it also turns the hook. It is scaled by the frame time of each physics step.
            float reelForce = isWater ? reelForceWater : reelForceAir;
            _rigidbody.AddForceAtPosition(reelForce * (rodPosition.position - reelAnchor.position).normalized * Time.deltaTime, reelAnchor.position);

            if (state == State.reel)
            {
                SetState(State.reelAfterHitWater);
            }
        }

        private void Charge()
        {
            SetState(State.charging);

            FishingAudio.instance.PlayOneShot("fishingGame_charge", null);
        }

        private void Throw(float amount)
        {
            FishingAudio.instance.PlayOneShot("fishingGame_rodThrow", null);

            // Velocity is cleared before the push, so the throw starts from rest. SetWater(false)
            // sets above-water gravity and drag before the force is applied.
            _rigidbody.velocity = Vector2.zero;

            rodJoint.enabled = false;

            SetWater(false);
            _rigidbody.AddForce(throwForce * amount);
            _rigidbody.AddTorque(throwTorque * amount);

            OnThrow?.Invoke();

            SetState(State.reel);
        }

        private void SetState(State newState)
        {
            // Leaving reelAfterHitWater clears isReeling, so it reads false once the hook is back.
            // Entering ready re-attaches the hook to the rod, stops it and restores the resting
            // physics values.
            switch (state)
            {
                case State.reelAfterHitWater:
                    isReeling = false;
                    break;

                case State.ready:
                case State.charging:
                case State.throwing:
                case State.reel:
                    break;
            }

            state = newState;
            _stateTime = 0;

            switch (state)
            {
                case State.ready:
                    rodJoint.enabled = true;
                    _rigidbody.velocity = Vector2.zero;
                    _rigidbody.angularVelocity = 0;
                    _rigidbody.gravityScale = throwableGravity;
                    _rigidbody.drag = throwableLinearDrag;
                    _rigidbody.angularDrag = throwableAngularDrag;
                    break;

                case State.charging:
                case State.throwing:
                case State.reel:
                case State.reelAfterHitWater:
                    break;
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Water"))
            {
                SetWater(true);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.CompareTag("Water"))
            {
                SetWater(false);
            }
        }

        private void SetWater(bool isWater)
        {
            // Particles fire only on an actual change. The sound, the physics values and
            // OnHitWater are applied on every call, including Throw's call when the hook is
            // already out of water.
            if (this.isWater != isWater)
            {
                FishingParticles.instance.Emit(transform.position);
            }

            this.isWater = isWater;

            if (isWater)
            {
                FishingAudio.instance.PlayOneShot("fishingGame_floatDown", null);
                _rigidbody.gravityScale = underWaterGravity;
                _rigidbody.drag = underWaterLinearDrag;
                _rigidbody.angularDrag = underWaterAngularDrag;
                OnHitWater?.Invoke();
            }
            else
            {
                FishingAudio.instance.PlayOneShot("fishingGame_floatUp", null);
                _rigidbody.gravityScale = overWaterGravity;
                _rigidbody.drag = overWaterLinearDrag;
                _rigidbody.angularDrag = overWaterAngularDrag;
            }
        }
    }
}
