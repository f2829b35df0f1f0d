/*
 * Moves a fish in timed impulses. While free, it swims back and forth along its facing axis and
 * steers toward the height it spawned at; while hooked, it tugs against the line until it comes
 * loose. Start runs as an endless coroutine that issues one stroke or pull per cycle and then
 * waits a randomised cooldown. SwimCr swaps sprites and plays sounds for each stroke, and
 * FixedUpdate applies the steadying torque. Hook state comes from the FishingHookable on the same
 * object, and reeling state from FishingHook's static instance.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Fishing
{
    public class FishingFish : MonoBehaviour
    {
        public float swimCooldown;
        public float swimCooldownRandom;
        public float hookedSwimCooldown;
        public float hookedSwimCooldownRandom;
        public float swimImpulse;
        public float swimImpulseRandom;
        public float hookedSwimImpulse;
        public int swimsUntilSwitch;
        public float stabilizingTorque;
        public float hookedStabilizingTorque;
        public int reelPullsToFallOff;
        public float preferredHeightWeight;
        public Sprite swimSprite;
        public Sprite idleSprite;
        public float swimSpriteTime;

        private int _swimDirection = 1;
        private Rigidbody2D _rigidbody2D;
        private FishingHookable _hookable;
        private SpriteRenderer _spriteRenderer;
        private int _reelPulls;
        private int _nonReelPulls;
        private float _preferredHeight;

        #region Unity Methods

        private void Awake()
        {
            _rigidbody2D = GetComponent<Rigidbody2D>();
            _hookable = GetComponent<FishingHookable>();
            _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            // The spawn height becomes the height the free fish steers back toward in FixedUpdate.
            _preferredHeight = transform.position.y;
        }
		
        private IEnumerator Start()
        {
            int swimCount = 0;

			while (true) 
			{
                if (_hookable.isHooked)
				{
                    // A hooked pull always pushes against transform.right, with its random jitter
                    // taken from swimImpulseRandom.
                    _rigidbody2D.AddForce(-hookedSwimImpulse * transform.right + Random.Range(-swimImpulseRandom, swimImpulseRandom) * -transform.right, ForceMode2D.Impulse);
                    _spriteRenderer.flipX = true;

                    _spriteRenderer.transform.DOComplete();
                    _spriteRenderer.transform.DOPunchScale(new Vector3(0.07f, -0.07f, 0), 0.2f, 0, 1);

                    StartCoroutine(SwimCr());

                    // Consecutive pulls are counted separately for reeling and for slack line, and
                    // each count resets the other. With reelPullsToFallOff at 3, three pulls in a
                    // row while reeling, or three in a row without, unhook the fish; alternating
                    // never does.
                    if (FishingHook.instance.isReeling)
                    {
                        _nonReelPulls = 0;
                        _reelPulls++;

                        if (_reelPulls >= reelPullsToFallOff)
                        {
                            // The fish keeps a tenth of its speed as it comes off.
                            _rigidbody2D.velocity *= 0.1f;
                            _hookable.Unhook();
                        }
                    }
                    else
                    {
                        _reelPulls = 0;
                        _nonReelPulls++;

                        if (_nonReelPulls >= reelPullsToFallOff)
                        {
                            _rigidbody2D.velocity *= 0.1f;
                            _hookable.Unhook();
                        }
                    }
                }
                else
                {
                    _spriteRenderer.transform.DOComplete();
                    _spriteRenderer.transform.DOPunchScale(new Vector3(0.06f, -0.06f, 0), 0.7f, 0, 1);

                    _rigidbody2D.AddForce(_swimDirection * transform.right * (swimImpulse + Random.Range(-swimImpulseRandom, swimImpulseRandom)), ForceMode2D.Impulse);
                    _spriteRenderer.flipX = _swimDirection > 0;

                    StartCoroutine(SwimCr());

                    // Free swimming clears both pull counters, so a later hooking starts counting
                    // from zero.
                    _reelPulls = 0;
                    _nonReelPulls = 0;
                }

                // Direction flips every swimsUntilSwitch strokes, hooked or not, but the direction
                // is only used by free swimming and the free-state torque.
                swimCount++;

                if (swimCount >= swimsUntilSwitch)
				{
                    swimCount = 0;
                    _swimDirection *= -1;
                }

                if (_hookable.isHooked)
				{
                    float waitTime = hookedSwimCooldown + Random.Range(-hookedSwimCooldownRandom, hookedSwimCooldownRandom);
                    yield return new WaitForSeconds(waitTime);
				}
                else
                {
                    // The free wait is polled frame by frame, so a hook ends it early and the
                    // first pull follows at once. The hooked wait is a plain timed delay.
                    float waitTime = swimCooldown + Random.Range(-swimCooldownRandom, swimCooldownRandom);

                    for (float t = 0; t < waitTime; t += Time.deltaTime)
				    {
                        if (_hookable.isHooked)
					    {
                            break;
					    }

                        yield return null;
                    }
                }
			}
		}

        private void FixedUpdate()
        {
            if (_hookable.isHooked)
            {
                _rigidbody2D.AddTorque(-hookedStabilizingTorque * _rigidbody2D.rotation * Time.deltaTime);

                return;
            }

            // The height error, scaled by preferredHeightWeight and signed by swim direction, is
            // added to the rotation that the torque drives to zero. The fish therefore settles at
            // a tilt rather than level. For example, rotation 0, weight 2 and 1 unit too high give
            // the same torque as a 2-degree tilt.
            _rigidbody2D.AddTorque(-stabilizingTorque * (_rigidbody2D.rotation + _swimDirection * preferredHeightWeight * (transform.position.y - _preferredHeight)) * Time.deltaTime);
        }

        #endregion

        private IEnumerator SwimCr()
        {
            _spriteRenderer.sprite = swimSprite;
            FishingAudio.instance.PlayOneShot("fishingGame_underwaterSplash", null);

            if (_hookable.isHooked)
            {
                FishingAudio.instance.PlayOneShot("fishingGame_fishPull", null);
            }

            yield return new WaitForSeconds(swimSpriteTime);
            _spriteRenderer.sprite = idleSprite;
        }
    }
}
