/*
 * Spawns physics balls on a fixed cadence, giving each an impulse and spin, and caps the count at
 * twenty. Balls sit in a list that SquirrelBall leaves when destroyed, and all are destroyed if
 * none has spawned for five seconds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.Squirrel {
    public class SquirrelBallProducer : MonoBehaviour {
        public static SquirrelBallProducer instance;

        public Vector2 impulse;
        public float angularImpulse;

        public float cooldown = 1f;

        [Header("References")]
        public Transform spawnPoint;

        public Collider2D ballFinder;
        public ContactFilter2D obstructFilter;
        
        [Header("Assets")]
        public GameObject ballPrefab;

        public  float           timeSinceLastBall;
        public  int             ballCount;

        private List<SquirrelBall> squirrelBalls = new List<SquirrelBall>();

        private float _nextBallDropTime;
        private int _maxBalls = 20;

        private void Start() {
            instance = this;
            _nextBallDropTime = Time.time;
        }

        private void Update() {
            ballCount = squirrelBalls.Count;
            timeSinceLastBall += Time.deltaTime;

            if (timeSinceLastBall > 5) {
                SafetyClearBalls();
            }
            
            // Adding cooldown to the schedule, not to Time.time, keeps a fixed cadence; after a
            // stall, checks run on successive frames until caught up.
            if (Time.time > _nextBallDropTime) {
                if (ballCount < _maxBalls) {
                    Collider2D[] overlap = new Collider2D[2];

                    // The two-slot buffer caps the count at two; a ball spawns only if fewer than
                    // two filtered colliders touch ballFinder.
                    int overlapCount = Physics2D.OverlapCollider(ballFinder, obstructFilter, overlap);
                    if (overlapCount < 2) {
                        SpawnBall();
                    }

                    _nextBallDropTime += cooldown;
                }
                else {
                    // At the cap the oldest ball goes instead and the drop time stays, so spawning
                    // is retried next frame.
                    Destroy(squirrelBalls[0].gameObject);
                }
            }
        }

        public void DestroyBall(SquirrelBall ball) {
            squirrelBalls.Remove(ball);
        }

        void SafetyClearBalls() {
            for (int i = 0; i < squirrelBalls.Count; i++)
                Destroy(squirrelBalls[i].gameObject);
        }

        private void SpawnBall() {
            timeSinceLastBall = 0;
            Rigidbody2D ball = Instantiate(ballPrefab, spawnPoint.position, Quaternion.identity, transform).GetComponent<Rigidbody2D>();
            ball.transform.SetParent(null);
            squirrelBalls.Add(ball.GetComponent<SquirrelBall>());
            ball.AddForce(impulse, ForceMode2D.Impulse);
            ball.AddTorque(angularImpulse, ForceMode2D.Impulse);
        }
    }
}
