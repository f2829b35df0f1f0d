/*
 * Destroys any AfterBlock on layer 14 that enters this trigger and is not stuck, posting a destroy
 * audio event on that block's object; thisBlock is not read here.
 */
using UnityEngine;

namespace MiniGames.Afterlives
{
    public class AfterSlant : MonoBehaviour
    {
        public AfterBlock thisBlock;

        private void OnTriggerEnter2D(Collider2D collision) {
            if (collision.gameObject.layer == 14) {
                GameObject thisObject = this.gameObject;
                AfterBlock collideBlock = collision.GetComponent<AfterBlock>();
                if (collideBlock != null && collideBlock != thisObject && collideBlock.blockStuck != true) {
                    Audio.Event("afterlives_destroyBlock", collideBlock.gameObject);
                    collideBlock.DestroyBlock();
                }
            }
        }
    }

}
