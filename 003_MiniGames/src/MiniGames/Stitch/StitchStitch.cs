/*
 * Draws a two-point line between two transforms, refreshed every LateUpdate so it follows them
 * after they move that frame.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Rendering;

namespace MiniGames.Stitch {
    public class StitchStitch : MonoBehaviour {
        private LineRenderer _lineRenderer;
        private Transform _startPosition;
        private Transform _endPosition;

        private Vector3[] _positions = new Vector3[2];
        
        private void Awake() {
            _lineRenderer = GetComponent<LineRenderer>();
        }

        public void SetTop(bool isTop) {
            // Top lines sort above bottom lines, 10 against 3.
            _lineRenderer.sortingOrder = isTop ? 10 : 3;
        }

        public void SetStart(Transform startPosition) {
            _startPosition = startPosition;
        }
        
        public void SetEnd(Transform endPosition) {
            _endPosition = endPosition;
        }

        /// <summary>
        /// Both ends must be set before the first LateUpdate; StitchNeedle sets them right after
        /// instantiating.
        /// </summary>
        private void LateUpdate() {
            _positions[0] = _startPosition.position;
            _positions[1] = _endPosition.position;
            _lineRenderer.SetPositions(_positions);
        }
    }
}
