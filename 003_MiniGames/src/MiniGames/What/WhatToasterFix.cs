/*
 * Turns an object into a toaster that golfables can hit to launch toast. Each hit while idle
 * spawns one piece of toast and starts a 1 second cooldown, during which hits only shake it. Once
 * 5 pieces exist, further hits do nothing.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

namespace MiniGames.What
{
    public class WhatToasterFix : MonoBehaviour
    {
        public GameObject toastPrefab;
        public GameObject switchObject;
        public GameObject sprite;
        public Transform toastSpawnPoint;
        public Vector2 initialToastImpulse;

        private float maxToasts = 5;
        private bool toasted = false;
        /// <summary>
        /// The toast count only grows, so the cap of maxToasts is reached for good.
        /// </summary>
        private float toasts = 0;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.GetComponent<WhatGolfable>() != null && toasts < maxToasts)
            {
                if(toasted == false)
                {
                    Toast();
                }
                else
                {
                    Shake();
                }
            }
        }

        void Shake()
        {
            sprite.transform.DOComplete();
            sprite.transform.DOPunchRotation(new Vector3(0, 0, 10), 0.2F, 4);
        }

        void Toast()
        {
            Audio.Event("wtg_toaster");

            sprite.transform.DOComplete();
            sprite.transform.DOPunchScale(new Vector3(-0.4f, 0.5f, 1), 0.2f, 2);
            sprite.transform.DOPunchRotation(new Vector3(0, 0, 20), 0.2F, 4);
            switchObject.transform.DOPunchPosition(new Vector3(0, 0.2f, 1), 0.2f, 3);

            // The toast is parented to the toaster's parent, not the toaster itself.
            Rigidbody2D rb = Instantiate(toastPrefab, toastSpawnPoint.position, Quaternion.identity, transform.parent).GetComponent<Rigidbody2D>();

            rb.AddForce(initialToastImpulse, ForceMode2D.Impulse);
            // The integer overload gives a torque of -2, -1, 0 or 1.
            rb.AddTorque(Random.Range(-2, 2), ForceMode2D.Impulse);

            toasts += 1;
            toasted = true;
            StartCoroutine(ToastCooldown());
        }

        IEnumerator ToastCooldown()
        {
            // The cooldown uses scaled time, so a hit-stop or slow motion lengthens it in real
            // time.
            yield return new WaitForSeconds(1);
            toasted = false;
        }
    }
}
