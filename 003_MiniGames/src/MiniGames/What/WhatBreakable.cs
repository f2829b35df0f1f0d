/*
 * Reacts to 2D collisions on props of a named type. It plays a type-specific impact sound scaled
 * by impact speed. Depending on type, breakable and breakForce, it then either breaks the prop by
 * swapping to its destroyed object or gives it a short punch-rotation shake. "House" and
 * "GolfBall" are special-cased by string comparison.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace MiniGames.What
{
    public class WhatBreakable : MonoBehaviour
    {
        public Rigidbody2D _rigidbody;
        public GameObject undestroyedObject;
        public GameObject destroyedObject;
        public string type;
        public bool breakable = true;
        public float breakForce;
        bool shaking;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // Unity sends collision messages to disabled scripts too, so this stops a disabled or
            // inactive prop from reacting.
            if (!isActiveAndEnabled) return;

            if (type != "House")
            {
                // Impact speed goes into the RTPC on this object just before the collision event
                // is posted, so the sound can scale with it; houses make no collision sound.
                AkSoundEngine.SetRTPCValue("wtg_impactForce", collision.relativeVelocity.magnitude, gameObject);
                Audio.Event("wtg_collision_" + type, gameObject);
            }

            // Golf balls only make sounds; they never shake or break here.
            if (type != "GolfBall")
            {
                if (breakable)
                {
                    if (collision.relativeVelocity.magnitude > breakForce)
                    {
                       
                        // Houses break only when hit hard enough by something with a WhatGolfable
                        // component.
                        if (type == "House")
                        {
                            if (collision.gameObject.GetComponent<WhatGolfable>() != null)
                            {
                                StartCoroutine(Break());
                            }
                        }
                        else
                        {
                            StartCoroutine(Break());
                        }
                    }
                    else
                    {
                        if (type != "House")
                        {
                            if (!shaking)
                            {
                                // Hits at or below a relative speed of 1.0 cause no shake.
                                if (collision.relativeVelocity.magnitude > 1.0f)
                                {
                                    StartCoroutine(Shake());
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Unbreakable props, houses included, still shake on hits above 1.0.
                    if (!shaking)
                    {
                        if (collision.relativeVelocity.magnitude > 1.0f)
                        {
                            StartCoroutine(Shake());
                        }
                    }
                }
            }

}

        private IEnumerator Shake()
        {
            shaking = true;
            // DOComplete finishes any running tween first, so a new punch doesn't stack on an
            // unfinished one.
            transform.DOComplete();

            if (type != "Bottle")
            {
                transform.DOComplete();
                // The punch lasts 2 s but shaking clears after 1 s, so a later hit can complete
                // the rest of it and start a new punch. Bottles get a smaller 3-degree punch.
                transform.DOPunchRotation(new Vector3(0, 0, 7), 2, 4, 1);
            }
            else
            {

                transform.DOComplete();
                transform.DOPunchRotation(new Vector3(0, 0, 3), 2, 3, 1);
            }

            yield return new WaitForSeconds(1);
            shaking = false;
        }

        private IEnumerator Break()
        {
            // Only bottles play a destroy sound and emit break particles, passing the rigidbody's
            // velocity; every type swaps to its destroyed object.
            if (type == "Bottle")
            {
                Audio.Event("wtg_destroy_" + type);
                WhatParticleBreak.particleBreak.Emit(transform.position, _rigidbody.velocity);
            }

            destroyedObject.SetActive(true);
            undestroyedObject.SetActive(false);
            yield return null;
        }
    }
}
