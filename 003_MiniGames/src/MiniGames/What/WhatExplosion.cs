/*
 * Plays an explosion once when it spawns: it picks an animation variant, plays a sound and shakes
 * the camera. After 0.1 seconds it removes its Effector2D, so the push lasts only briefly.
 */
using System.Collections;
using UnityEngine;

namespace MiniGames.What
{
    public class WhatExplosion : MonoBehaviour
    {
        public SpriteRenderer sprite;
        public Animator animator;
        public Effector2D effector;

        IEnumerator Start()
        {
            // The integer overload excludes its maximum, so this gives 1 or 2.
            int puddle = Random.Range(1, 3);

            animator.SetInteger("puddle", puddle);
            Audio.Event("wtg_explosion");

            WhatCamera.cameraManager.ExplosionShake();



            yield return new WaitForSeconds(0.1f);
            Destroy(effector);
        }
    }
}
