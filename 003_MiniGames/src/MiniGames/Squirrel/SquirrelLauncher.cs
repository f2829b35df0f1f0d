/*
 * Pushes this body by impulse every cooldown seconds, with a spring sound.
 */
using UnityEngine;

namespace MiniGames.Squirrel {
    public class SquirrelLauncher : MonoBehaviour
    {
        public Vector2 impulse;
        
        public float cooldown = 1f;

        private Rigidbody2D _rigidbody;
        private float _timer;
        
        private void Awake()
        {
            _rigidbody = GetComponent<Rigidbody2D>();
            // Starting at 9 makes the first Update launch whenever cooldown is below 9.
            _timer = 9;
        }

        private void Update() {
            _timer += Time.deltaTime;
            if (_timer > cooldown) {
                Launch();
                _timer = 0;
            }
        }

        private void Launch() {
            Audio.Event("sq_game_spring_out");
            _rigidbody.AddForce(impulse, ForceMode2D.Impulse);
        }

        private void OnCollisionEnter2D(Collision2D collision) {
            // A collision more than 0.4 s after a launch sets the timer to 100, so the next Update
            // launches; earlier collisions are ignored.
            if (_timer > .4f) {
                _timer = 100;
            }
        }
    }
}
