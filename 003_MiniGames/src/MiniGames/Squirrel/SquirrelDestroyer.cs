/*
 * Any object carrying a SquirrelBall that enters this trigger is destroyed three seconds later.
 */
using UnityEngine;

namespace MiniGames.Squirrel {
    public class SquirrelDestroyer : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if(collision.gameObject.GetComponent<SquirrelBall>() != null) {
                Destroy(collision.gameObject, 3);
            }
        }
    }
}
