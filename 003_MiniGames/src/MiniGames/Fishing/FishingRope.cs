/*
 * Lays out the fishing line as a LineRenderer polyline from rod to hook, recomputed in LateUpdate
 * from the hook's state. Throwing, charging, or a hook out of water after landing snaps the points
 * onto a straight line. A hook resting in water while not reeling lets the middle points relax
 * loosely. Every other case pulls them toward the straight line at the tight rate. Reset
 * straightens the line at start and on each throw.
 */
using UnityEngine;
using MiniGames.Fishing;

namespace MiniGames.Fishing {
    public class FishingRope : MonoBehaviour {
        public Transform hookPosition;
        public Transform rodPosition;
        public int pointCount;
        public float lerpAmountLoose;
        public float lerpAmountTight;
        LineRenderer _lineRenderer;
        Vector3[] _points;

        void Awake() {
            _lineRenderer = GetComponent<LineRenderer>();
            // pointCount is fixed after Awake; spacing divides by pointCount - 1, so it needs at
            // least two points.
            _points = new Vector3[pointCount];
            _lineRenderer.positionCount = pointCount;
        }

        private void Start() {
            Reset();
        }

        private void OnEnable() {
            FishingHook.OnThrow += HandleThrow;
        }

        private void OnDisable() {
            FishingHook.OnThrow -= HandleThrow;
        }

        private void LateUpdate() {
            Vector3 diff = hookPosition.position - rodPosition.position;
            float mag = diff.magnitude;
            Vector3 dir = diff / mag;
            // With the rod at the origin, the hook at (4, 0) and 5 points, dist is 1 and the
            // straight line sits at x = 0, 1, 2, 3, 4.
            float dist = mag / (pointCount - 1);

            if ((
                    FishingHook.instance.state == FishingHook.State.reel ||
                    FishingHook.instance.state == FishingHook.State.reelAfterHitWater
                ) && 
                FishingHook.instance.isWater && 
                !FishingHook.instance.isReeling
            ) {
                _points[0] = rodPosition.position;
                _points[pointCount - 1] = hookPosition.position;

                for (int i = 1; i < pointCount - 1; i++) {
                    // Points update in place, so each one averages its already-moved left
                    // neighbour with its old right one, and a lerp below 1 lets the line lag
                    // behind moving ends.
                    _points[i] = Vector3.Lerp(_points[i], (_points[i - 1] + _points[i + 1]) / 2, lerpAmountLoose);
                }
            }
            else if (
                FishingHook.instance.state == FishingHook.State.throwing ||
                FishingHook.instance.state == FishingHook.State.charging ||
                FishingHook.instance.state == FishingHook.State.reelAfterHitWater && !FishingHook.instance.isWater
            ) {
                for (int i = 0; i < pointCount; i++) {
                    _points[i] = rodPosition.position + dir * dist * i;
                }
            }
            else {
                _points[0] = rodPosition.position;
                _points[pointCount - 1] = hookPosition.position;

                for (int i = 1; i < pointCount - 1; i++) {
                    _points[i] = Vector3.Lerp(_points[i], rodPosition.position + dir * dist * i, lerpAmountTight);
                }
            }

            _lineRenderer.SetPositions(_points);
        }

        void HandleThrow() {
            Reset();
        }

        void Reset() {
            Vector3 diff = hookPosition.position - rodPosition.position;
            float mag = diff.magnitude;
            Vector3 dir = diff / mag;
            float dist = mag / (pointCount - 1);

            for (int i = 0; i < pointCount; i++) {
                _points[i] = rodPosition.position + dir * dist * i;
            }
        }
    }
}
