/*
 * A single shared particle system: each Awake overwrites instance, so the last one to wake wins.
 * Tap moves it to the point where the stream hits and switches its rate, and Emit fires one-off
 * bursts.
 */
using UnityEngine;

namespace MiniGames.Beer
{
    public class SplashParticles : MonoBehaviour
    {
        public static SplashParticles instance;
        private ParticleSystem.EmissionModule _particleSystemEmission;
        private ParticleSystem _particleSystem;
        void Awake()
        {
            instance = this;
            _particleSystem = GetComponent<ParticleSystem>();
            // Setting rateOverTime through the stored emission module changes the particle system
            // itself.
            _particleSystemEmission = _particleSystem.emission;
        }

        public void Emit(int count)
        {
            _particleSystem.Emit(count);
        }
        public void EmissionRate(int count)
        {
            _particleSystemEmission.rateOverTime = count;
        }
    }
}
