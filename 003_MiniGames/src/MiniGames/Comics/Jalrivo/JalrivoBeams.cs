/*
 * Pulses the sprite's alpha every frame along a sine wave of game time, keeping its colour white.
 */
using UnityEngine;

namespace MiniGames.Comics.Jalrivo
{
    public class JalrivoBeams : MonoBehaviour
    {
        public float amplitude = 0.3f;
        public float mid = 0.5f;
        public float frequency = 1.0f;

        SpriteRenderer _spriteRenderer;
        void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        void Update()
        {
            // With the default values, alpha swings between 0.2 and 0.8 (mid minus and plus
            // amplitude).
            _spriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Sin(frequency * Time.time) * amplitude + mid);
        }
    }
}
