/*
 * A bomb that explodes on its first collision: it spawns the explosion prefab at its own position
 * under the same parent, then destroys itself.
 */
using UnityEngine;
using System.Collections;

namespace MiniGames.What
{
    public class WhatBomb : MonoBehaviour
    {
        public GameObject explosion;
        /// <summary>
        /// exploded guards against further collisions before the deferred Destroy removes the
        /// object.
        /// </summary>
        private bool exploded;
        public bool armed;
        private bool golfable;

        private void Start()
        {
            // armed becomes true at start unless golfable is set.
            if (!golfable)
                armed = true;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (!exploded)
            {
                StartCoroutine(Explosion());
                exploded = true;
            }
        }

        private IEnumerator Explosion()
        {
            // The explosion spawns with no rotation, regardless of the bomb's rotation.
            Instantiate(explosion, transform.position, Quaternion.Euler(0f, 0f, 0f), transform.parent);

            Destroy(gameObject);

            yield return null;
        }
    }
}
