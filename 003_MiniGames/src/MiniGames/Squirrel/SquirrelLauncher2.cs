/*
 * Bounces any colliding SquirrelBall upward by setting its vertical velocity to 10 and keeping its
 * horizontal velocity, while punching the spring sprite and playing a spring sound.
 */
using DG.Tweening;
using UnityEngine;

namespace MiniGames.Squirrel
{
    public class SquirrelLauncher2 : MonoBehaviour
    {
        public Transform springSprite;
        
        private void OnCollisionEnter2D(Collision2D collision) {
            Rigidbody2D ball = collision.gameObject.GetComponent<Rigidbody2D>();
            
            if (collision.gameObject.GetComponent<SquirrelBall>()) {
                // Completes any running tween first so punches don't stack.
                springSprite.DOComplete();
                springSprite.DOPunchPosition(new Vector3(0, .33f, 0), 0.3f, 8);
                
                ball.velocity = new Vector2(ball.velocity.x, 10);

                Audio.Event("sq_game_spring_out");
            }
        }
    }
}
