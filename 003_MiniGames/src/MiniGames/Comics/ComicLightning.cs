/*
 * Plays five lightning strikes with gaps of 3, 5, 8 and 10 seconds. Each strike shows one child
 * sprite picked by the grab bag, plays a sound and flashes the screen overlay twice.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace MiniGames.Comics
{
    public class ComicLightning : MonoBehaviour
    {
        public SpriteRenderer flash;

        private GrabBag grabBag;

        private void Awake()
        {
            // One bag slot per child; every child is hidden until a strike activates it.
            grabBag = new GrabBag(transform.childCount);
            
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        IEnumerator Start()
        {
            yield return Lightning();
            yield return new WaitForSeconds(3f);
            
            yield return Lightning();
            yield return new WaitForSeconds(5f);
            
            yield return Lightning();
            yield return new WaitForSeconds(8f);
            
            yield return Lightning();
            yield return new WaitForSeconds(10f);
            
            yield return Lightning();
        }

        private IEnumerator Lightning()
        {
            // The grabbed number is used as a child index, so it must stay below childCount.
            var sr = transform.GetChild(grabBag.Grab()).GetComponent<SpriteRenderer>();
            sr.gameObject.SetActive(true);
            sr.color = Color.white;
            Audio.Event("tovald_comic_lightning");
            yield return new WaitForSeconds(0.05f);
            
            // Flicker sequence in 0.05 s steps: the bolt appears, the flash turns on and fades
            // over 0.2 s, then the bolt blinks off and back on.
            flash.enabled = true;
            yield return new WaitForSeconds(0.05f);
            flash.color = Color.white;
            flash.DOFade(0, 0.2f);
            yield return new WaitForSeconds(0.05f);
            sr.color = Color.clear;
            yield return new WaitForSeconds(0.05f);
            sr.color = Color.white;
            
            yield return new WaitForSeconds(0.02f);
            // Kills the first fade so the second flash restarts at full white and fades in 0.1 s;
            // the bolt is left active but clear.
            flash.DOKill();
            flash.color = Color.white;
            flash.DOFade(0, 0.1f);
            sr.color = Color.clear;
        }
    }
}
