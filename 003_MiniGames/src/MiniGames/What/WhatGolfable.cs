/*
 * Physics behaviour for anything the player can strike. Hit applies the shot impulse and spin,
 * arms an attached bomb, and plays hit feedback. Collisions play sounds and run the same feedback.
 * Every frame, Update adds random bumps and switches drag by speed. HitJuice can freeze
 * Time.timeScale as a hit-stop, which the game loop restores.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace MiniGames.What
{
    public class WhatGolfable : MonoBehaviour
    {
        Rigidbody2D _rigidbody;

        public WhatCamera _camera;
        public string type;
        public GameObject spriteObject;
        public float hitSizer = 1;
        public float hitImpactMultiplier = 1;

        public bool heavyBall = false;

        public float bumpynessChance;
        public float bumpynessMaxStrength;

        public float maxRandomRotationForce;

        public WhatBomb bombComponent;

        [Header("Ball drag")]
        public float lowSpeedThreshold;
        public float highSpeedDrag;
        public float lowSpeedDrag;

        [Header("Fake flag animation")]
        public bool flagBall = false;
        public Animator flagAnimator;

        private void Awake()
        {
            _rigidbody = GetComponent<Rigidbody2D>();

            if(type == "FlagBall")
                flagBall = true;
        }

        public void Hit(Vector2 impact)
        {
            if (!flagBall)
            {
                if (bombComponent != null) bombComponent.armed = true;
                // Unity cannot start coroutines on inactive objects, so feedback is skipped then.
                // For the same reason, shooter stages activate the ball before calling Hit.
                if (this.isActiveAndEnabled) StartCoroutine(HitJuice(impact.magnitude, impact / 2F));
                // Zeroing the velocity first makes each shot independent of any motion already
                // underway.
                _rigidbody.velocity = Vector2.zero;
                _rigidbody.AddForce(impact * hitImpactMultiplier, ForceMode2D.Impulse);
                _rigidbody.AddTorque(Random.Range(-maxRandomRotationForce, maxRandomRotationForce), ForceMode2D.Impulse);
            }
            else
            {
                flagAnimator.SetBool("start", true);
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // Guards StartCoroutine, which fails on an inactive object.
            if (!this.gameObject.activeInHierarchy) return;

            AkSoundEngine.SetRTPCValue("wtg_impactForce", collision.relativeVelocity.magnitude, gameObject);
            Audio.Event("wtg_collision_" + type, gameObject);

            StartCoroutine(HitJuice(collision.relativeVelocity.magnitude, _rigidbody.velocity, collision));
        }

        IEnumerator HitJuice(float force, Vector2 velocity, Collision2D collision = null)
        {
            if (!heavyBall)
            {
                // Only heavy balls pass their full velocity to the camera. Shake only happens when
                // there is a collision.
                if (_camera) _camera.ImpactShake(velocity / 8, collision);
            }
            else
            {
                if (_camera) _camera.ImpactShake(velocity, collision);
            }
            // Example: a relative speed of 8 gives a force of 0.8. The sprite punches by 0.8 times
            // hitSizer, and since 0.8 exceeds 0.5, time freezes after 0.02 real seconds. A speed
            // of 4 gives 0.4, which punches but does not freeze.
            force = Mathf.Clamp(force / 10, 0, 1.1f);
            spriteObject.transform.DOComplete();
            spriteObject.transform.DOPunchScale(new Vector3(force * hitSizer, force * hitSizer, 1), 0.2f, 3);
            if (force > 0.5f)
            {
                // The wait is realtime because slowed time could stretch it.
                yield return new WaitForSecondsRealtime(0.02f);
                Time.timeScale = 0;
                Time.fixedDeltaTime = 0;
            }
        }

        private void Update()
        {
            // Random.Range(0, bumpynessChance) < 1 gives about a 1 in bumpynessChance chance each
            // frame; with 20, that is roughly 1 in 20. Values at or below 1 make it true every
            // time. The same random value drives both force axes and the torque.
            if (_rigidbody.velocity.magnitude > lowSpeedThreshold && Random.Range(0, bumpynessChance) < 1)
            {
                float bumpyStrength = Random.Range(-bumpynessMaxStrength, bumpynessMaxStrength);
                _rigidbody.AddForce(new Vector2(bumpyStrength, bumpyStrength), ForceMode2D.Impulse);
                _rigidbody.AddTorque(bumpyStrength, ForceMode2D.Impulse);
            }

            // Slow balls get lowSpeedDrag so that they settle. Faster balls use highSpeedDrag.
            if(_rigidbody.velocity.magnitude < lowSpeedThreshold)
                _rigidbody.drag = lowSpeedDrag;

            else _rigidbody.drag = highSpeedDrag;
        }
    }
}
