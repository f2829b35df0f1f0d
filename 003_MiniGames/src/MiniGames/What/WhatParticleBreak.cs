/*
 * Shared debris emitter, reachable through the static particleBreak set in Awake. Emit places it
 * at a point and aims it along a velocity.
 */
using UnityEngine;

namespace MiniGames.What
{
    public class WhatParticleBreak : MonoBehaviour
    {
        public static WhatParticleBreak particleBreak;

        public ParticleSystem _particleSystem;

        private void Awake()
        {
            _particleSystem = GetComponent<ParticleSystem>();
            particleBreak = this;
        }

        public void Emit(Vector3 position, Vector2 velocity)
        {
            transform.position = position;
            // Pointing the transform's up along the velocity sends the particles the way the hit
            // travelled.
            transform.up = velocity;

            var main = _particleSystem.main;
            // A magnitude of 5 gives a start speed of 0.5; any magnitude of 10 or more caps at 1.
            main.startSpeed = Mathf.Clamp(velocity.magnitude / 10, 0, 1);

            _particleSystem.Play();
        }
    }
}
