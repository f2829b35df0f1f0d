/*
 * Squashes the blink circle vertically in a tenth of blinkTime, waits half of blinkTime from the
 * start, then reopens over a full blinkTime; a new Blink stops the previous coroutine and tweens.
 * The returned Coroutine ends when reopening starts.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace MiniGame.FrozenObvalor
{
    public class BlinkController : MonoBehaviour
    {
        public GameObject blinkCircle;

        private Vector3 _blinkCircleStartScale;

        private void Awake()
        {
            _blinkCircleStartScale = blinkCircle.transform.localScale;
        }

        public Coroutine Blink(float blinkTime)
        {
            StopAllCoroutines();
            return StartCoroutine(BlinkCr(blinkTime));
        }

        private IEnumerator BlinkCr(float blinkTime)
        {
            blinkCircle.transform.DOKill();
            blinkCircle.transform.DOScaleY(0, blinkTime / 10);
            yield return new WaitForSeconds(blinkTime / 2);
            blinkCircle.transform.DOScaleY(_blinkCircleStartScale.y, blinkTime);
        }
    }
}
