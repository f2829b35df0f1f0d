/*
 * Flashes the sprite white on any signal, then fades it to mid-grey over one second; the signal
 * text is ignored.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;


namespace MiniGames.Singing
{
    public class SingingButtonReactor : Reactor
    {
        private SpriteRenderer _spriteRenderer;

        void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public override Coroutine React(string signal)
        {
            // Completing any running tween first makes a repeated signal restart the flash instead
            // of stacking fades.
            _spriteRenderer.DOComplete();
            _spriteRenderer.color = Color.white;
            _spriteRenderer.DOColor(new Color(0.5f,0.5f,0.5f,1), 1.0f);
            // Returns no coroutine, so callers cannot wait for the fade to finish.
            return null;
        }
    }
}
