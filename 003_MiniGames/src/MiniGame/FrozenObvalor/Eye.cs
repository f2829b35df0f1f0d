/*
 * Closes the eye when poked: shows the closed sprite, plays the close audio event and sets
 * wasPoked.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace MiniGame.FrozenObvalor {
    public class Eye : Pokable {
        public Sprite openEye;
        public Sprite closedEye;
        public string closeEvent;
        SpriteRenderer _spriteRenderer;

        public bool wasPoked { get; private set; }

        private void Awake() {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Needs Awake to have cached the renderer; nothing here resets wasPoked.
        /// </summary>
        public override void Poke() {
            _spriteRenderer.sprite = closedEye;
            Audio.Event(closeEvent);
            wasPoked = true;
        }
    }
}
