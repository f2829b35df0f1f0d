/*
 * Moves the object every frame, forever, from its start position along moveDirection by the
 * curve's value at the elapsed seconds.
 */
using System.Collections;
using UnityEngine;

namespace MiniGames.Comics
{
    public class ComicWave : MonoBehaviour
    {
        public Vector2 moveDirection = Vector2.right;
        public AnimationCurve xMoveCurve;

        private Vector2 _startPosition;
        private Vector2 _direction;
        
        private IEnumerator Start()
        {
            // Normalized so the curve value is a distance: with direction (3,0) and a curve value
            // of 2, the object sits 2 units right of start.
            _direction = moveDirection.normalized;
            _startPosition = transform.position;

            var time = 0f;
            while (true)
            {
                time += Time.deltaTime;
                transform.position = _startPosition + _direction * xMoveCurve.Evaluate(time);
                yield return null;
            }
        }
    }
}
