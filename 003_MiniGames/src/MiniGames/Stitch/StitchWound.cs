/*
 * Shows a poked-wound sprite on this object's renderer on request, and can disable an assigned
 * sprite mask.
 */
using UnityEngine;

namespace MiniGames.Stitch
{
    public class StitchWound : MonoBehaviour
    {
        public Sprite pokeWoundSprite;
        public SpriteMask spriteMask;

        private SpriteRenderer _spriteRenderer;

        void Awake()
        {
            // Cached in Awake, so Poke needs a SpriteRenderer on this same GameObject.
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void Poke()
        {
            _spriteRenderer.sprite = pokeWoundSprite;
        }

        public void RemoveMask()
        {
            spriteMask.enabled = false;
        }
    }
}
