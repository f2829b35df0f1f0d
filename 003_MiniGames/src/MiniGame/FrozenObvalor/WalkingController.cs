/*
 * Turns forward stick input from player 0 into scene movement. While the left stick's vertical
 * axis is above 0.2, it plays the walk animation, accumulates walking time and shifts
 * everythingMoving upward, optionally in stuttered or randomly scaled steps. Other classes read
 * totalTimeWalked and isWalking and configure it through SetStutter, SetRandom and SetSpeed.
 */
using Rewired;
using UnityEngine;

namespace MiniGame.FrozenObvalor
{
    public class WalkingController : MonoBehaviour
    {
        public float walkSpeed;
        public Animator walkAnimator;
        public GameObject everythingMoving;

        /// <summary>
        /// _timeSkip is the minimum time to gather before a move; _builtUpTime is the time gathered
        /// since the last move.
        /// </summary>
        private float _timeSkip;
        private float _builtUpTime;

        private bool _isRandom;

        public float totalTimeWalked { get; private set; }

        public bool isWalking
        {
            get;
            private set;
        }

        private void Update()
        {
            Vector2 input = new Vector2(ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL"), ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL"));
            // Forward input past the 0.2 deadzone walks; anything else, including backward input,
            // stops the walk.
            if (input.y > 0.2f)
            {
                isWalking = true;
                walkAnimator.SetBool("walk", true);

                _builtUpTime += Time.deltaTime;

                // With the default _timeSkip of 0, this moves on every walking frame. With 0.5, it
                // jumps once half a second of walking has built up, covering the whole gathered
                // distance in one step.
                if (_builtUpTime > _timeSkip)
                {
                    // The int overload of Random.Range excludes its maximum, so the factor is -1,
                    // 0, 1 or 2: a step may go back, stand still, go normally or double.
                    float rndFactor = _isRandom ? Random.Range(-1, 3) : 1;
                    everythingMoving.transform.Translate(Vector3.up * walkSpeed * _builtUpTime * rndFactor);
                    _builtUpTime = 0;
                }
                

                // Walking time is counted even on frames with no move, so stutter and randomness
                // don't slow progress.
                totalTimeWalked += Time.deltaTime;
            }
            else
            {
                isWalking = false;
                walkAnimator.SetBool("walk", false);
            }
            
        }

        public void SetStutter(float timeSkip)
        {
            _timeSkip = timeSkip;
        }

        public void SetRandom(bool isRandom)
        {
            _isRandom = isRandom;
        }

        /// <summary>
        /// Sets only the animator's playback speed; movement still uses walkSpeed.
        /// </summary>
        public void SetSpeed(float speed)
        {
            walkAnimator.speed = speed;
        }
        
        /// <summary>
        /// Clears the walking state when disabled, so the animation doesn't stay in walk.
        /// </summary>
        private void OnDisable()
        {
            isWalking = false;
            walkAnimator.SetBool("walk", false);
        }
    }
}
