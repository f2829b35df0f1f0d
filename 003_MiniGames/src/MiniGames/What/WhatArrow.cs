/*
 * Shows a charge arrow that points along a given direction and grows while turned on. Set places
 * and aims it on each call, and keyboard mode adds a time-based wobble from keyboardCurve. TurnOn
 * and TurnOff start and stop charging. Update grows length at an accelerating rate, keeps it for
 * cyoteTime after release, and drives the red arrow's scale and the charge RTPC from it.
 */
using UnityEngine;
using DG.Tweening;

namespace MiniGames.What
{
    public class WhatArrow : MonoBehaviour
    {
        public bool isOn { get; private set; }
        public AnimationCurve keyboardCurve;
        public bool keyboardControls;
        public bool keyboardLock;
        public float length { get; private set; }
        public float growSpeed;
        public GameObject redArrow;
        public float cyoteTime;
        private float _offTime;
        /// <summary>
        /// Starts at 10 to match the value Update resets it to.
        /// </summary>
        private float _growMultiplier = 10;

        public Vector2 direction { get; private set; }

        /// <summary>
        /// Start and OnDestroy start and stop the charge sound for the arrow's lifetime.
        /// </summary>
        private void Start()
        {
            Audio.Event("wtg_charge");
        }

        private void OnDestroy()
        {
            Audio.Event("wtg_chargeStop");
        }

        public void Set(Vector2 dir, Vector2 position)
        {
            if (!keyboardControls)
            {
                direction = dir;
                transform.up = direction;
            }
            else
            {
                // With keyboardLock set, direction and rotation stay as they were; only the
                // position updates.
                if (!keyboardLock)
                {
                    direction = dir;
                    // Rotates the input about the z axis by the curve value times 25 degrees; e.g.
                    // a curve value of 0.4 turns it 10 degrees.
                    direction = Quaternion.AngleAxis(keyboardCurve.Evaluate(Time.time) * 25, new Vector3(0, 0, 1)) * direction;
                    transform.up = direction;
                }
            }

            transform.position = position;
        }

        public void TurnOn()
        {
            isOn = true;
        }

        public void TurnOff()
        {
            isOn = false;
        }

        /// <summary>
        /// Unlike TurnOff, skips the coyote time by zeroing length at once.
        /// </summary>
        public void TurnOffNow()
        {
            TurnOff();
            length = 0;
            
        }

        public void Hide()
        {
            // Parks the arrow far away at (999, 999) rather than disabling it, so Update keeps
            // running and the charge RTPC keeps being sent.
            transform.position = Vector2.one * 999;
            


            TurnOff();
        }

        private void Update()
        {
            if (isOn)
            {
                // _growMultiplier grows by one each frame while held, so the growth speeds up the
                // longer it charges. It resets to 10 on release.
                _growMultiplier += 1;
                _offTime = 0;
                // Example: growSpeed 0.01 at 60 fps on the first held frame, with the multiplier
                // at 11, adds about 0.0167 * 0.035 * 11 ≈ 0.0064.
                length += Time.deltaTime * ((growSpeed * 3.5f) * _growMultiplier);
                length = Mathf.Clamp01(length);
            }
            else
            {
                _growMultiplier = 10;
                _offTime += Time.deltaTime;
                
                // Length survives a release shorter than cyoteTime, so a quick re-press continues
                // the charge.
                if (_offTime > cyoteTime)
                {
                    length = 0;
                }
            }
            
            // The red arrow's y scale equals length, kept within 0 to 1.
            redArrow.transform.localScale = new Vector3(1, length, 1);
            
            
            Audio.Rtpc("wtg_charge", length);
        }
    }
}
