/*
 * Simulates a loose rope on a LineRenderer: some points are pinned to scene transforms, and the
 * rest are pulled back to their rest spacing while sharp bends are smoothed. Awake copies the
 * line's starting positions and measures each segment's rest length. Each Update moves the pinned
 * points, applies one stretch pass and one bend pass, and writes the points back. A pinned point
 * detaches when it moves too fast and stays free, since nothing here sets it back.
 */
using UnityEngine;

namespace MiniGames.Fishing
{
    public class FishingBeerRope : MonoBehaviour
    {
        public static FishingBeerRope instance;

        /// <summary>
        /// setPoints holds line point indices, paired by position with setTransforms, which needs
        /// at least as many entries.
        /// </summary>
        public int[] setPoints;
        public Transform[] setTransforms;
        public float velocityLimit;
        public float angleLimit;
        public float angleLerp;

        private float[] _setVelocities;
        private bool[] _setIsAttacheds;

        private LineRenderer _lineRenderer;
        private Vector3[] _points;
        private int _pointCount;
        private float[] _lengths;

        #region Unity Methods

        private void Awake()
        {
            instance = this;
            _lineRenderer = GetComponent<LineRenderer>();
            _pointCount = _lineRenderer.positionCount;
            _points = new Vector3[_pointCount];
            _lineRenderer.GetPositions(_points);
            // There is one rest length per segment.
            _lengths = new float[_pointCount - 1];

            for (int i = 0; i < _lengths.Length; i++)
            {
                _lengths[i] = (_points[i + 1] - _points[i]).magnitude;
            }

            _setVelocities = new float[setPoints.Length];
            _setIsAttacheds = new bool[setPoints.Length];

            for (int i = 0; i < _setIsAttacheds.Length; i++)
            {
                _setIsAttacheds[i] = true;
            }
        }

        private void Update()
        {
            for (int i = 0; i < setPoints.Length; i++)
            {
                if (_setIsAttacheds[i])
                {
                    // Velocity is the local-space distance the pin moved since the last frame,
                    // divided by frame time. Detaching needs two frames in a row above
                    // velocityLimit, so a single jerk keeps it attached.
                    float velocity = (transform.InverseTransformPoint(setTransforms[i].position) - _points[setPoints[i]]).magnitude / Time.deltaTime;
                    _points[setPoints[i]] = transform.InverseTransformPoint(setTransforms[i].position);

                    if (velocity > velocityLimit && _setVelocities[i] > velocityLimit)
                    {
                        _setIsAttacheds[i] = false;
                    }

                    _setVelocities[i] = velocity;
                }
            }

            for (int i = 0; i < _lengths.Length; i++)
            {
                // Only stretched segments are corrected, with each end moving half the excess
                // toward the other: rest 1 and distance 1.4 move both ends 0.2. Slack segments are
                // left alone, and the Vector2 ignores z in the correction.
                Vector2 direction = _points[i + 1] - _points[i];
                float dist = direction.magnitude;
                direction /= dist;
                float overshoot = dist - _lengths[i];

                if (overshoot > 0)
                {
                    _points[i] += (Vector3)direction * overshoot / 2;
                    _points[i + 1] -= (Vector3)direction * overshoot / 2;
                }
            }

            for (int i = 1; i < _lengths.Length; i++)
            {
                // An angle near 180 means the three points are nearly straight. Below angleLimit
                // the fold is sharp, so the middle point is eased toward its neighbours' midpoint
                // by the fraction angleLerp.
                float angle = Vector2.Angle(_points[i - 1] - _points[i], _points[i + 1] - _points[i]);

                if (angle < angleLimit)
                {
                    _points[i] = Vector3.Lerp(_points[i], (_points[i - 1] + _points[i + 1]) / 2, angleLerp);
                }
            }

            _lineRenderer.SetPositions(_points);
        }

        #endregion
    }
}
