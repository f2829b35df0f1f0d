/*
 * Alternates a sprite between idle and emote images: Update starts a coroutine whenever more than
 * emoteCooldown seconds have passed since the last start, and that coroutine shows a random emote
 * for emoteDuration seconds before restoring idleSprite.
 */
using System.Collections;
using UnityEngine;

namespace MiniGames.Comics
{
    public class ComicEmote : MonoBehaviour
    {
        public Sprite idleSprite;
        public Sprite[] emoteSprites;
        public float emoteDuration;
        public float emoteCooldown;

        private SpriteRenderer _spriteRenderer;
        /// <summary>
        /// Starts at zero, so the first emote comes once Time.time passes emoteCooldown.
        /// </summary>
        private float _lastEmoteTime;

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        private void Update()
        {
            if (Time.time - _lastEmoteTime > emoteCooldown)
            {
                StartCoroutine(DoEmoteCr());
                _lastEmoteTime = Time.time;
            }
        }

        private IEnumerator DoEmoteCr()
        {
            _spriteRenderer.sprite = emoteSprites[Random.Range(0, emoteSprites.Length)];
            yield return new WaitForSeconds(emoteDuration);
            _spriteRenderer.sprite = idleSprite;
        }
    }
}
