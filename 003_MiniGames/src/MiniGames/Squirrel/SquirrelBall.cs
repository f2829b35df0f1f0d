using DG.Tweening;
using Rewired;
using UnityEngine;

namespace MiniGames.Squirrel {
    public class SquirrelBall : MonoBehaviour
    {
        public Sprite[] sprites;

        public SpriteRenderer spriteRenderer;
        
        void Start() {
            // The upper bound of the int Random.Range is exclusive, so every sprite can be picked.
            spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
            transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
        }

        private void Update() {
            // Pressing B destroys every ball at once.
            if (ReInput.players.GetPlayer(0).GetButtonDown("B")) {
                Destroy(gameObject);
            }
        }
        
        /// <summary>
        /// Each destroyed ball removes itself from the producer's list, so the list never holds
        /// destroyed balls.
        /// </summary>
        private void OnDestroy()
        {
            SquirrelBallProducer.instance.DestroyBall(this);
        }
    }
}
