/*
 * Makes a crab hop toward the hook whenever the hook comes within jumpVicinity, switching sprites
 * as the crab rises, falls and lands. While the crab is not hooked, torque rocks its body back
 * upright. Update starts one jump coroutine at a time, guarded by _doingJump, which the coroutine
 * clears after a jumpTime cooldown once the crab lands.
 */
using System.Collections;
using UnityEngine;

namespace MiniGames.Fishing
{
    public class FishingCrab : MonoBehaviour
    {
        public Vector2 jumpForce;
        public float jumpVicinity;
        public float jumpTime;
        public float stabilizingTorque;
        public Sprite idleSprite;
        public Sprite jumpSprite;
        public Sprite fallSprite;

        private bool _doingJump;
        private Rigidbody2D _rigidbody;
        private FishingHookable _hookable;
        private SpriteRenderer _spriteRenderer;

        #region Unity Methods

        private void Awake()
        {
            _rigidbody = GetComponent<Rigidbody2D>();
            _hookable = GetComponent<FishingHookable>();
            _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }

        private void Update()
        {
            if (_doingJump)
            {
                return;
            }

            float distance = (FishingHook.instance.transform.position - transform.position).magnitude;

            if (distance < jumpVicinity)
            {
                // JumpCr sets _doingJump before its first yield, so the next Update returns early
                // and no second jump starts.
                StartCoroutine(JumpCr());
            }
        }

        private void FixedUpdate()
        {
            if (_hookable.isHooked)
            {
                return;
            }

            // Torque opposes the current rotation in proportion to it, so a tilted crab is rocked
            // back toward level; a hooked crab is left to swing.
            _rigidbody.AddTorque(-stabilizingTorque * _rigidbody.rotation * Time.deltaTime);
        }

        #endregion

        private IEnumerator JumpCr()
        {
            FishingAudio.instance.PlayOneShot("fishingGame_crabScuttle", null);

            // The sign of the horizontal offset picks both the push direction and the sprite flip,
            // so the crab leaps toward the hook's side.
            float xDiff = (FishingHook.instance.transform.position - transform.position).x;
            _spriteRenderer.flipX = xDiff < 0;
            _spriteRenderer.sprite = jumpSprite;
            _rigidbody.AddForce(new Vector2(jumpForce.x * Mathf.Sign(xDiff), jumpForce.y));
            _doingJump = true;

            // The one-frame wait lets the jump force act before the velocity check. The second
            // one-frame wait keeps the landing check from starting on the same frame the fall was
            // detected.
            yield return null;
            yield return new WaitUntil(() => _rigidbody.velocity.y < 0);

            _spriteRenderer.sprite = fallSprite;

            yield return null;
            yield return new WaitUntil(() => _rigidbody.velocity.y >= 0);

            _spriteRenderer.sprite = idleSprite;

            yield return new WaitForSeconds(jumpTime);
            _doingJump = false;
        }
    }
}
