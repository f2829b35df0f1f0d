/*
 * Spins a child sprite according to the speed of its parent's rigidbody.
 */
using UnityEngine;

namespace MiniGames.What
{
    public class WhatSpinner : MonoBehaviour
    {
        public float spinFactor;

        Rigidbody2D _rigidbody;

        private void Awake()
        {
            _rigidbody = GetComponentInParent<Rigidbody2D>();
        }

        private void Update()
        {
            // The rate in degrees per second is (vx + vy) times spinFactor. A velocity of (3, 1)
            // with a spinFactor of 10 gives 40 degrees per second, while (2, -2) gives no spin.
            transform.Rotate(0, 0, (_rigidbody.velocity.x + _rigidbody.velocity.y) * spinFactor * Time.deltaTime);
        }
    }
}
