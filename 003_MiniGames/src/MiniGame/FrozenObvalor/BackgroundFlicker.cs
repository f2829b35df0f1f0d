/*
 * Jumps the background upward by a random minDist–maxDist step at intervals, wrapping y into
 * loopLength; walking shortens the interval as walking time grows, and standing still keeps the
 * full interval with steps scaled by standStillFactor.
 */
using UnityEngine;

namespace MiniGame.FrozenObvalor
{
    public class BackgroundFlicker : MonoBehaviour
    {
        public float minDist = 4;
        public float maxDist = 10;
        public float loopLength = 16.5f;
        public float updateTime = 0.2f;
        public float standStillFactor = 0.04f;
        public float speedIncreaser = 0.05f;

        [Header("References")]
        public WalkingController walkingController;

        private float _lastUpdate;
        private float _walkingTimeEnabled;

        private void Update()
        {
            if (walkingController.isWalking)
            {
                _walkingTimeEnabled += Time.deltaTime;
                // Example: with updateTime 0.2 and speedIncreaser 0.05, after 10 s of walking the
                // interval is 0.2×(1−0.5)=0.1 s; from 20 s on it is zero or less, so it steps
                // every frame. Walking time only accumulates.
                if (Time.time - _lastUpdate > updateTime * (1 - (_walkingTimeEnabled * speedIncreaser)))
                {
                    transform.localPosition += Vector3.up * Random.Range(minDist, maxDist);
                    // The modulo wraps y back into the loop, and x and z are forced to 0.
                    transform.localPosition = new Vector3(0, transform.localPosition.y % loopLength, 0);
                    _lastUpdate = Time.time;
                }
            }
            else
            {
                if (Time.time - _lastUpdate > updateTime)
                {
                    transform.localPosition += Vector3.up * Random.Range(minDist, maxDist) * standStillFactor;
                    transform.localPosition = new Vector3(0, transform.localPosition.y % loopLength, 0);
                    _lastUpdate = Time.time;
                }
            }
        }
    }
}
