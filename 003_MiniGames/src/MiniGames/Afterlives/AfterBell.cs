/*
 * Shows the pressed seal sprite briefly when the player finishes, then restores the idle one, and
 * starts the Afterlives bell coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.Afterlives
{
    public class AfterBell : MonoBehaviour
    {
        public Afterlives afterlives;
        public float pressedTime = .5f;
        public Sprite idleSeal, pressedSeal;

        private SpriteRenderer _spriteRenderer;
        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void PlayerFinish()
        {   
            Debug.Log("finished");
            // A repeated press restarts the seal timer; this also halts any earlier bell
            // coroutine, since both run on this component.
            StopAllCoroutines();
            StartCoroutine(PlayerFinishCr());
            StartCoroutine(afterlives.Bell());
        }
        
        private IEnumerator PlayerFinishCr()
        {
            Audio.Event("afterlives_sealPoke");
            _spriteRenderer.sprite = pressedSeal;
            yield return new WaitForSeconds(pressedTime);
            _spriteRenderer.sprite = idleSeal;
        }

    }

}
