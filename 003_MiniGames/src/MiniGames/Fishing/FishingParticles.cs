/*
 * Emits ten particles at a requested horizontal position.
 */
using UnityEngine;
using MiniGames.Fishing;

namespace MiniGames.Fishing {
    public class FishingParticles : MonoBehaviour {
        public static FishingParticles instance;
        public float height;
        ParticleSystem _particleSystem;

        void Awake() {
            instance = this;
            _particleSystem = GetComponent<ParticleSystem>();
        }

        public void Emit(Vector2 position) {
            // Resetting the local position first fixes the y at the local height, so only world x
            // is taken from the request.
            transform.localPosition = new Vector2(0, height);
            transform.position = new Vector2(position.x, transform.position.y);
            _particleSystem.Emit(10);
        }
    }
}
