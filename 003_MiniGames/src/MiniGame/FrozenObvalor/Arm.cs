/*
 * Drives a stick-controlled hand through a small state machine: in normal it moves by the left
 * stick plus any timed push, clamped to a local box, and pressing A starts a poke on an unpoked
 * Eye or just closes the hand. In liftReady it waits for the grab point to leave the head layer,
 * then in underHead it hooks the first LiftPoint it overlaps, eases onto it (hooking) and then
 * sticks to it (lifting). Poking is a coroutine that owns the arm until it finishes, while Update
 * only keeps the arm aimed.
 */
using System.Collections;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.Rendering;

namespace MiniGame.FrozenObvalor
{
    public class Arm : MonoBehaviour
    {
        public enum State
        {
            normal,
            liftReady,
            underHead,
            hooking,
            lifting,
            poking
        }

        /// <summary>
        /// Per-frame fraction by which _currentSpeed returns to speed after a poke leaves it at
        /// closeSpeed; not scaled by deltaTime.
        /// </summary>
        public float speedLerp;
        public float speed;
        public float closeSpeed;
        /// <summary>
        /// Update points the arm's up axis away from this transform every frame.
        /// </summary>
        public Transform rotationTarget;
        public float yMin, yMax, xMin, xMax;

        [Header("Assets")]
        public Sprite closedHand;
        public Sprite openHand;
        public Sprite holdingHand;
        public Sprite eyeClosingHand;
        public Sprite closedHandShadow;
        public Sprite openHandShadow;
        public Sprite holdingHandShadow;
        public Sprite eyeClosingHandShadow;
        public Transform grabTransform;
        public LayerMask pokableLayer, liftableLayer, headLayer;
        public SpriteRenderer shadowRenderer;
        public State state { get; private set; }

        private SpriteRenderer _spriteRenderer;
        private SortingGroup _sortingGroup;
        /// <summary>
        /// Assigned only when hooking and not cleared in this class, so hooking and lifting keep
        /// following it.
        /// </summary>
        private LiftPoint _hookedLiftPoint;

        private Vector2 _pushVelocity;
        private float _currentSpeed;

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _sortingGroup = GetComponentInParent<SortingGroup>();
            _currentSpeed = speed;
            SetState(State.normal);
        }

        private void Update()
        {
            // Runs before every early return, so the arm stays aimed in all states.
            transform.up = transform.position - rotationTarget.position;

            if(state == State.poking)
                return;

            if (_hookedLiftPoint)
            {
                switch (state)
                {
                    case State.hooking:
                        // Each frame closes ten percent of the remaining gap; within 0.05 units it
                        // switches to lifting and then snaps to the point every frame.
                        transform.position = Vector3.Lerp(transform.position, _hookedLiftPoint.transform.position, 0.1f);
                        if((transform.position - _hookedLiftPoint.transform.position).magnitude < 0.05f)
                            SetState(State.lifting);
                        return;
                    case State.lifting:
                        transform.position = _hookedLiftPoint.transform.position;
                        return;
                }
            }

            Vector2 input = new Vector2(ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL"), ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL"));
            Audio.Rtpc("rtpc_frozen_obvalor_move_arm", input.magnitude);
            
            _currentSpeed = Mathf.Lerp(_currentSpeed, speed, speedLerp);
            // Space.Self applies input along the arm's own rotated axes. Example: speed 5 with
            // full right stick for 0.1 s moves 0.5 units along local x.
            transform.Translate(((input * _currentSpeed) + _pushVelocity) * Time.deltaTime, Space.Self);

            // The clamps act on localPosition in the parent's space, each axis separately, after
            // the move along the arm's axes.
            if (transform.localPosition.x > xMax)
            {
                transform.localPosition = new Vector2(xMax, transform.localPosition.y);
            }

            if (transform.localPosition.x < xMin)
            {
                transform.localPosition = new Vector2(xMin, transform.localPosition.y);
            }

            if (transform.localPosition.y > yMax)
            {
                transform.localPosition = new Vector2(transform.localPosition.x, yMax);
            }

            if (transform.localPosition.y < yMin)
            {
                transform.localPosition = new Vector2(transform.localPosition.x, yMin);
            }

            if (state == State.liftReady)
            {
                // Leaving the head switches to underHead on the same frame, and the A release
                // check below still runs that frame.
                Collider2D overlap = Physics2D.OverlapPoint(grabTransform.position, headLayer);
                if (!overlap)
                    SetState(State.underHead);

                if (ReInput.players.GetPlayer(0).GetButtonUp("A"))
                {
                    _spriteRenderer.sprite = openHand;
                    shadowRenderer.sprite = openHandShadow;
                }
            }
            else if (state == State.underHead)
            {
                // Only a collider that also carries a LiftPoint counts; other hits leave the arm
                // under the head.
                Collider2D overlap = Physics2D.OverlapPoint(grabTransform.position, liftableLayer);
                if (overlap)
                {
                    LiftPoint liftPoint = overlap.GetComponent<LiftPoint>();
                    if (liftPoint)
                    {
                        liftPoint.HookOnTo();
                        _spriteRenderer.sprite = holdingHand;
                        shadowRenderer.sprite = holdingHandShadow;
                        _hookedLiftPoint = liftPoint;
                        SetState(State.hooking);
                    }
                }
            }
            else
            {
                // Reached in normal, and also in hooking or lifting while no LiftPoint is hooked.
                if (ReInput.players.GetPlayer(0).GetButtonDown("A"))
                {
                    Collider2D overlap = Physics2D.OverlapPoint(grabTransform.position, pokableLayer);
                    if (overlap)
                    {
                        Eye closestEye = overlap.GetComponent<Eye>();
                        // A poked eye or a non-Eye collider just closes the hand, as pressing A
                        // over nothing does.
                        if (closestEye && !closestEye.wasPoked)
                        {
                            StartCoroutine(PokeCr(closestEye));
                        }
                        else
                        {
                            _spriteRenderer.sprite = closedHand;
                            shadowRenderer.sprite = closedHandShadow;
                        }
                    }
                    else
                    {
                        _spriteRenderer.sprite = closedHand;
                        shadowRenderer.sprite = closedHandShadow;
                    }
                }
                else if (ReInput.players.GetPlayer(0).GetButtonUp("A"))
                {
                    _spriteRenderer.sprite = openHand;
                    shadowRenderer.sprite = openHandShadow;
                }
            }
        }

        /// <summary>
        /// The push adds to stick movement only on frames that reach the movement code, not while
        /// poking, hooking or lifting.
        /// </summary>
        public void PushDirectionForTime(Vector2 velocity, float time)
        {
            StartCoroutine(PushDirectionForTimeCr(velocity, time));
        }

        private IEnumerator PushDirectionForTimeCr(Vector2 velocity, float time)
        {
            _pushVelocity = velocity;
            yield return new WaitForSeconds(time);
            _pushVelocity = Vector2.zero;
        }

        /// <summary>
        /// Only underHead and normal change visuals: underHead shows the holding hand behind
        /// (sorting order −1) with the shadow outside the mask, normal clears the masking.
        /// </summary>
        public void SetState(State newState)
        {
            state = newState;
            switch (state)
            {
                case State.underHead:
                    _spriteRenderer.sprite = holdingHand;
                    shadowRenderer.sprite = holdingHandShadow;
                    _sortingGroup.sortingOrder = -1;
                    shadowRenderer.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
                    break;
                case State.normal:
                    shadowRenderer.maskInteraction = SpriteMaskInteraction.None;
                    break;
            }
        }

        private IEnumerator PokeCr(Eye eye)
        {
            SetState(State.poking);
            _spriteRenderer.sprite = eyeClosingHand;
            shadowRenderer.sprite = eyeClosingHandShadow;
            // The hand tweens to 0.8 right and 1.2 below the eye over 0.4 s, and the wait matches
            // that duration.
            transform.DOMoveX(eye.transform.position.x + 0.8f, 0.4f);
            transform.DOMoveY(eye.transform.position.y - 1.2f, 0.4f);
            yield return new WaitForSeconds(0.4f);

            // Closing starts only once the stick is pushed more than halfway up.
            yield return new WaitUntil(() => ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL") > 0.5f);

            float moveDist = 0f;
            // Only upward input counts. Example: closeSpeed 2 at full stick moves about 0.033
            // units per frame at 60 fps, so the eye is poked after about 8 frames and the poke
            // ends at 0.5, about 15 frames.
            while (moveDist < 0.25f)
            {
                float axisRaw = ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL");
                if (axisRaw > 0)
                {
                    moveDist += axisRaw * closeSpeed * Time.deltaTime;
                    transform.Translate(Vector3.up * axisRaw * closeSpeed * Time.deltaTime, Space.Self);
                }
                yield return null;
            }

            eye.Poke();

            while (moveDist < 0.5f)
            {
                float axisRaw = ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL");
                if (axisRaw > 0)
                {
                    moveDist += axisRaw * closeSpeed * Time.deltaTime;
                    transform.Translate(Vector3.up * axisRaw * closeSpeed * Time.deltaTime, Space.Self);
                }
                yield return null;
            }

            _spriteRenderer.sprite = openHand;
            shadowRenderer.sprite = openHandShadow;

            // Movement resumes at closeSpeed and eases back toward speed through speedLerp in
            // Update.
            _currentSpeed = closeSpeed;
            SetState(State.normal);
        }
    }
}
