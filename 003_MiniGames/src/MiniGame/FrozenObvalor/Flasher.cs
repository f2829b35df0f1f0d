/*
 * Snaps a sprite to a given color, then fades its alpha to zero over time seconds.
 */
using DG.Tweening;
using UnityEngine;

namespace MiniGame.FrozenObvalor {
    public class Flasher : MonoBehaviour {
        SpriteRenderer _spriteRenderer;
        private void Awake() {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void Flash(Color color, float time) {
            _spriteRenderer.color = color;
            // Ends fully transparent, whatever alpha color had.
            _spriteRenderer.DOFade(0, time);
        }
    }
}
