/*
 * Toggles blinkSprite for blinkTime seconds, toggles it back, waits a random time between
 * blinkTimeOFFMin and blinkTimeOffMax, then restarts itself as a new coroutine.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Comics.MrBo
{
    public class MrBoBlink : MonoBehaviour
    {
        public float blinkTime;
        public float blinkTimeOFFMin;
        public float blinkTimeOffMax;
        public GameObject blinkSprite;

        void Start()
        {
            StartCoroutine(BlinkCycle());
        }

        IEnumerator BlinkCycle()
        {
            // Toggles instead of setting, so the sprite's starting state decides which phase lasts
            // blinkTime.
            blinkSprite.SetActive(!blinkSprite.activeInHierarchy);
            yield return new WaitForSeconds(blinkTime);
            blinkSprite.SetActive(!blinkSprite.activeInHierarchy);
            yield return new WaitForSeconds(Random.Range(blinkTimeOFFMin, blinkTimeOffMax));
            StartCoroutine(BlinkCycle());
        }
    }
}
