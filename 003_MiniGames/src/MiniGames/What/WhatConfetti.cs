/*
 * Holds one shared confetti emitter, reachable through the static instance set in Awake. Emit
 * moves the emitter to a point and plays it there.
 */
using UnityEngine;

namespace MiniGames.What
{
    public class WhatConfetti : MonoBehaviour
    {
        public static WhatConfetti instance;

        public ParticleSystem _particleSystem;

        private void Awake()
        {
            _particleSystem = GetComponent<ParticleSystem>();
            instance = this;
        }

        public void Emit(Vector3 position)
        {
            transform.position = position;
            _particleSystem.Play();
        }
    }
}
