/*
 * Trails the target at the offset it had on Start, easing toward that spot by lerpSpeed times
 * deltaTime; z becomes zero through the Vector2 conversion.
 */
using UnityEngine;

namespace MiniGame.FrozenObvalor
{
    public class ArmTail : MonoBehaviour
    {
        public Transform target;
        public float lerpSpeed;

        private Vector3 _offset;

        private void Start()
        {
            _offset = transform.position - target.position;
        }

        private void Update()
        {
            Vector2 endPos = target.position + _offset;
            transform.position = Vector2.Lerp(transform.position, endPos, lerpSpeed * Time.deltaTime);
        }
    }
}
