/*
 * Tints its own sprite while a collider belonging to a SquirrelHand touches its trigger, switching
 * between MaterialHolder's lightened material with a 200-grey tint and the default material with
 * white.
 */
using UnityEngine;

namespace MiniGames.Squirrel
{
    public class SquirrelHighlighter : MonoBehaviour
    {
        SpriteRenderer _spriteRenderer;

        private void Start()
        {
            _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        }


        /// <summary>
        /// GetComponentInParent lets a collider on any child of the hand count, not only one on the
        /// SquirrelHand object itself.
        /// </summary>
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.GetComponentInParent<SquirrelHand>() != null)
                Highlight();
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.GetComponentInParent<SquirrelHand>() != null)
                UnHighlight();
        }


        void Highlight()
        {
            _spriteRenderer.material = MaterialHolder.instance.spriteLighten;
            _spriteRenderer.color = new Color32(200, 200, 200, 255);
        }

        void UnHighlight()
        {
            _spriteRenderer.material = MaterialHolder.instance.spriteDefault;
            _spriteRenderer.color = new Color32(255, 255, 255, 255);
        }
    }
}
