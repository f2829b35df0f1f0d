/*
 * Runs the needle as two linked state machines: state follows the needle, moved by the left stick,
 * and _threadState follows the thread end at threadAttachment. The needle goes top, bottom, poke,
 * throughBottom, pokeTop, throughTop; entering throughBottom arms the thread, and the thread
 * crossing the lower then the upper skin line lays stitch lines, reports a stitch to StitchingSue
 * and returns the needle to top. Once SetReadyForTighten is called, lifting the needle past
 * tightenHeight pulls the skins together and ends input. spriteMask's y is treated as the lower
 * skin line and y plus its y scale as the upper one.
 */
using System.Collections;
using DG.Tweening;
using Rewired;
using UnityEngine;

namespace MiniGames.Stitch {
    public class StitchNeedle : MonoBehaviour {
        public enum State {
            bottom = 0,
            poke = 1,
            throughBottom = 2,
            pokeTop = 3,
            throughTop = 4,
            top = 5,
            tighten = 6
        }

        private enum ThreadState {
            ready = 0,
            free = 1,
            under = 2,
        }

        public  float       tightenLength           = 5f;
        /// <summary>
        /// Offset from the lower skin line; in top, dropping below it switches to bottom.
        /// </summary>
        public  float       straightenOutPosition   = -.1f;
        /// <summary>
        /// Used three ways: height above the lower line that starts poke, travel past _pokePos that
        /// pierces a skin, and clearance above the upper line that starts pokeTop.
        /// </summary>
        public  float       pokeMargin              = .1f;
        /// <summary>
        /// Fraction of _extraSpeed lost each frame; with .1, a boost of 1 falls to about 0.35 after
        /// ten frames.
        /// </summary>
        public  float       extraSpeedLerp          = .1f;
        public  float       extraSpeedBoost         = 1f;
        public  float       moveSpeed;
        public  float       slowMoveSpeed;
        public  float       verySlowMoveSpeed;
        public  LayerMask   bottomSkinLayer;
        public  LayerMask   topSkinLayer;
        public  float       rotateAmount;
        public  float       rotateLerp;
        /// <summary>
        /// Local-position bounds the needle is clamped to at the end of every Update outside
        /// tighten.
        /// </summary>
        public  Vector2     minPos;
        public  Vector2     maxPos;
        public  float       tightenHeight;

        [Header("References")]
        public Transform    threadAttachment;
        public SpriteMask spriteMask;
        
        public StitchSkin   bottomSkin;
        public StitchSkin   topSkin;

        [Header("Assets")]
        public GameObject   stitchPrefab;
        public GameObject   woundPrefab;

        public State         state = State.top;
        private ThreadState  _threadState = ThreadState.free;
        
        /// <summary>
        /// Needle position when the current state began; the wound audio measures travel from it.
        /// </summary>
        private Vector2      _stateStartPosition;
        private StitchStitch _currentStitch;

        private float        _rotation;
        private float        _pokePos;
        private GameObject   _bottomWound;
        private GameObject   _topWound;

        private bool _isReadyForTighten;

        /// <summary>
        /// Distance from the needle's pivot to threadAttachment, measured at Start; it normalises
        /// travel for the wound audio.
        /// </summary>
        private float _needleLength;
        private float _extraSpeed;

        private void Start() {
            _needleLength = (threadAttachment.position - transform.position).magnitude;
        }

        private void Update() {
            Vector2 input = new Vector2(ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL"), ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL"));

            // _extraSpeed decays toward zero every frame, whatever the state, so each boost fades
            // out.
            _extraSpeed = Mathf.Lerp(_extraSpeed, 0f, extraSpeedLerp);
            
            switch (state) {
                case State.top:
                    float speed = moveSpeed + _extraSpeed;
                    transform.Translate(input * (speed * Time.deltaTime));

                    // Tilt eases toward (-x + y) * rotateAmount - 30; with no input the needle
                    // settles at -30 degrees.
                    _rotation = Mathf.Lerp(_rotation, (-input.x + input.y) * rotateAmount - 30f, rotateLerp);
                    transform.eulerAngles = new Vector3(0, 0, _rotation);

                    // Sinking below the lower skin line plus straightenOutPosition switches to
                    // bottom, where tilt eases to zero.
                    if (transform.position.y < spriteMask.transform.position.y  + straightenOutPosition) {
                        SetState(State.bottom);
                    }
                    
                    if (_isReadyForTighten && transform.position.y > tightenHeight) {
                        Tighten();
                    }
                    break;
                case State.bottom:
                    transform.Translate(input * (moveSpeed * Time.deltaTime));
                    _rotation = Mathf.Lerp(_rotation, 0, rotateLerp);
                    transform.eulerAngles = new Vector3(0, 0, _rotation);

                    if (transform.position.y > spriteMask.transform.position.y + pokeMargin) {
                        SetState(State.poke);
                    }
                    break;
                case State.poke:
                    // Only upward stick input counts, at verySlowMoveSpeed, and the bottom skin is
                    // moved by the same amount so it is dragged up with the needle.
                    Vector3 pokeMovement = new Vector2(0, Mathf.Clamp01(input.y)) * (verySlowMoveSpeed * Time.deltaTime);
                    transform.Translate(pokeMovement);
                    bottomSkin.Poke(pokeMovement);
                    
                    _rotation = Mathf.Lerp(_rotation, 0, rotateLerp);
                    transform.eulerAngles = new Vector3(0, 0, _rotation);

                    // Rising pokeMargin above where the poke began pierces the skin: the skin
                    // tweens back to its start and the needle passes through.
                    if (transform.position.y > _pokePos + pokeMargin) {
                        bottomSkin.Release();
                        SetState(State.throughBottom);
                    }
                    break;
                case State.throughBottom:
                    float speedThrough = _threadState == ThreadState.under ? moveSpeed : slowMoveSpeed;
                    speedThrough += _extraSpeed;
                    transform.Translate(new Vector2(0, Mathf.Clamp01(input.y)) * (speedThrough * Time.deltaTime));

                    if (_threadState != ThreadState.under) {
                        Audio.Rtpc("rtpc_movement_in_wound", Mathf.Clamp01(input.y));
                        // Fraction of a needle length travelled since this state began; e.g.
                        // starting at y 1, now at 1.5, with needle length 2, gives 0.25.
                        float through = -(_stateStartPosition.y - transform.position.y) / _needleLength;
                        Audio.Rtpc("rtpc_movement_filter_in_wound", through);
                    }
                    
                    if (transform.position.y > spriteMask.transform.position.y + spriteMask.transform.localScale.y + pokeMargin) {
                        SetState(State.pokeTop);
                    }
                    break;
                case State.pokeTop:
                    Vector3 pokeTopMovement = new Vector2(0, Mathf.Clamp01(input.y)) * (verySlowMoveSpeed * Time.deltaTime);
                    transform.Translate(pokeTopMovement);
                    topSkin.Poke(pokeTopMovement);
                    
                    if (transform.position.y > _pokePos + pokeMargin) {
                        topSkin.Release();
                        SetState(State.throughTop);
                    }
                    break;
                // No exit here: the needle leaves this state when the thread crosses the upper
                // skin line below.
                case State.throughTop:
                    float slowThrough = slowMoveSpeed + _extraSpeed;
                    transform.Translate(new Vector2(0, Mathf.Clamp01(input.y)) * (slowThrough * Time.deltaTime));
                    
                    Audio.Rtpc("rtpc_movement_in_wound", Mathf.Clamp01(input.y));
                    float throughTop = -(_stateStartPosition.y - transform.position.y) / _needleLength;
                    Audio.Rtpc("rtpc_movement_filter_in_wound", throughTop);
                    break;
                // Returning early skips thread tracking and the position clamp, leaving the
                // tighten tween unconstrained.
                case State.tighten: return;
            }

            // _threadState is ready from entering throughBottom until the thread end clears the
            // lower skin line, then under until it clears the upper one.
            switch (_threadState) {
                case ThreadState.ready:
                    if (threadAttachment.position.y > spriteMask.transform.position.y) {
                        // A stitch line is made only where the thread end is over bottom skin;
                        // either way the thread counts as under.
                        if (Physics2D.OverlapPoint(threadAttachment.position, bottomSkinLayer)) {
                            var stitch = Instantiate(stitchPrefab).GetComponent<StitchStitch>();
                            stitch.transform.SetParent(gameObject.scene.GetRootGameObjects()[0].transform);
                            stitch.SetTop(false);
                            // The new line runs from the bottom wound to the moving thread end,
                            // and the previous line's end moves onto this wound, so it stops
                            // following the thread.
                            stitch.SetStart(_bottomWound.transform);
                            stitch.SetEnd(threadAttachment);

                            if (_currentStitch) {
                                _currentStitch.SetEnd(_bottomWound.transform);
                            }

                            _currentStitch = stitch;
                        }
                        
                        _threadState = ThreadState.under;
                        _extraSpeed = extraSpeedBoost;
                        Audio.Event("stitch_hook_exit");
                        Audio.Rtpc("rtpc_movement_in_wound", 0f);
                    }
                    break;
                case ThreadState.under:
                    if (threadAttachment.position.y > spriteMask.transform.position.y + spriteMask.transform.localScale.y) {
                        if (Physics2D.OverlapPoint(threadAttachment.position, topSkinLayer)) {
                            var stitch = Instantiate(stitchPrefab).GetComponent<StitchStitch>();
                            stitch.transform.SetParent(gameObject.scene.GetRootGameObjects()[0].transform);
                            // Top stitches get a higher sorting order than bottom ones; otherwise
                            // this mirrors the lower crossing using the top wound.
                            stitch.SetTop(true);
                            stitch.SetStart(_topWound.transform);
                            stitch.SetEnd(threadAttachment);
                            
                            if (_currentStitch) {
                                _currentStitch.SetEnd(_topWound.transform);
                            }

                            _currentStitch = stitch;
                        }
                        
                        // This crossing completes a stitch: StitchingSue counts it and the needle
                        // returns to top, freeing the thread.
                        StitchingSue.instance.DoStitch();
                        _threadState = ThreadState.free;
                        Audio.Event("stitch_hook_exit");

                        SetState(State.top);
                        Audio.Rtpc("rtpc_movement_in_wound", 0f);
                    }
                    break;
            }
            Vector2 pos = transform.localPosition;

            if (pos.x < minPos.x) {
                pos.x = minPos.x;
            }

            if (pos.y < minPos.y) {
                pos.y = minPos.y;
            }

            if (pos.x > maxPos.x) {
                pos.x = maxPos.x;
            }

            if (pos.y > maxPos.y) {
                pos.y = maxPos.y;
            }
            
            transform.localPosition = pos;
        }


        /// <summary>
        /// Enters newState and runs its one-time entry work; Update and Tighten call it, and
        /// _stateStartPosition is reset on every entry.
        /// </summary>
        public void SetState(State newState) {
            state = newState;
            _stateStartPosition = transform.position;
            
            switch (state) {
                case State.bottom:
                    spriteMask.enabled = false;
                    spriteMask.enabled = true;
                    break;
                case State.poke:
                    // Records where the poke began and places a wound where the needle meets the
                    // lower skin line, parented to bottomSkin so it moves with the skin.
                    _pokePos = transform.position.y;
                    Audio.Event("stitch_hook_entry");

                    var newBottomWound = Instantiate(woundPrefab);
                    newBottomWound.transform.SetParent(bottomSkin.transform);
                    Vector2 bottomWoundPos = new Vector2(transform.position.x, spriteMask.transform.position.y);
                    newBottomWound.transform.position = bottomWoundPos;
                    _bottomWound = newBottomWound;
                    break;
                case State.top:
                    _extraSpeed = extraSpeedBoost;
                    spriteMask.enabled = false;
                    
                    if(_bottomWound)
                        _bottomWound.GetComponent<StitchWound>().RemoveMask();
                    if (_topWound) {
                        _topWound.GetComponent<StitchWound>().RemoveMask();
                    }
                    break;
                case State.throughBottom:
                    // Piercing the lower skin opens its wound, boosts speed and arms the thread
                    // for the lower crossing.
                    _bottomWound.GetComponent<StitchWound>().Poke();
                    _extraSpeed = extraSpeedBoost;
                    _threadState = ThreadState.ready;
                    break;
                case State.pokeTop:
                    _pokePos = transform.position.y;
                    Audio.Event("stitch_hook_entry");

                    var newTopWound = Instantiate(woundPrefab);
                    newTopWound.transform.SetParent(topSkin.transform);
                    Vector2 topWoundPos = new Vector2(transform.position.x, spriteMask.transform.position.y + spriteMask.transform.localScale.y);
                    newTopWound.transform.position = topWoundPos;
                    newTopWound.transform.eulerAngles = new Vector3(0, 0, 180);

                    _topWound = newTopWound;
                    break;
                case State.throughTop:
                    _topWound.GetComponent<StitchWound>().Poke();
                    _extraSpeed = extraSpeedBoost;
                    break;
                case State.tighten:
                    Audio.Event("stitch_pull_wire");
                    StartCoroutine(TightenCr());
                    break;
            }
        }

        /// <summary>
        /// Called by StitchingSue once enough stitches are done; Tighten then fires when the needle
        /// rises above tightenHeight in top.
        /// </summary>
        public void SetReadyForTighten() {
            _isReadyForTighten = true;
        }

        private void Tighten() {
            topSkin.Tighten();
            bottomSkin.Tighten();
            
            SetState(State.tighten);
        }

        /// <summary>
        /// Moves the needle tightenLength further along the direction from the top wound to the
        /// thread end over 0.8 s, overshooting slightly with OutBack.
        /// </summary>
        IEnumerator TightenCr() {
            Vector3 diff = threadAttachment.position - _topWound.transform.position;
            yield return transform.DOMove(transform.position + diff.normalized * tightenLength, 0.8f).SetEase(Ease.OutBack).WaitForCompletion();
        }
    }
}
