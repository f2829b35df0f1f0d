/*
 * Shakes the shakeObjects one after another, otherShakeInterval seconds apart, each with the
 * strength at the same index. After a final wait it restarts as a new coroutine.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Comics.MrBo
{
    public class MrBoShaker : MonoBehaviour
    {
        public Transform[] shakeObjects;
        public float[] shakeStrenghts;
        public float otherShakeInterval;


        void Start()
        {
            StartCoroutine(OtherShake());
        }

        IEnumerator OtherShake()
        {
            // shakeStrenghts needs at least as many entries as shakeObjects.
            for (int i = 0; i < shakeObjects.Length; i++)
            {
                yield return new WaitForSeconds(otherShakeInterval);

                // Finishes any shake still running on this object so the new one does not stack on
                // it.
                shakeObjects[i].DOComplete();
                shakeObjects[i].DOShakePosition(1, shakeStrenghts[i]);
            }

            yield return new WaitForSeconds(otherShakeInterval);
            StartCoroutine(OtherShake());
        }
    }
}
