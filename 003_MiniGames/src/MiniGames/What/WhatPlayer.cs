/*
 * Reads stick and A-button input each frame and runs a two-state machine. In normal, the aim arrow
 * shows when the stick leaves the deadzone. Holding A enters charging, which slows time, zooms the
 * camera and locks the arrow. Releasing A fires Hit on the current golfable, and letting the stick
 * fall back into the deadzone cancels. Hit counts shots, raises OnShoot for the game loop, and on
 * shooter stages spawns the next inactive projectile. The game loop sets currentGolfable, the
 * camera and the shooter fields for each stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Rewired;

namespace MiniGames.What
{    
    public class WhatPlayer : MonoBehaviour
    {
        public bool keyboardControls;

        public WhatGolfable currentGolfable;
        public WhatArrow arrow;
        public WhatCamera currentCamera;

        public bool shooterStage;
        public Transform shooterPosition;
        public GameObject shooterObject;
        public WhatShooterGhost shooterGhost;
        public List<GameObject> shotObjects;

        /// <summary>
        /// Raised after shotsOnCurrentStage is incremented, so a listener never sees a count of
        /// zero.
        /// </summary>
        public event Action OnShoot;
        public int shotsOnCurrentStage { get; private set; }

        public enum State
        {
            normal, charging
        }

        State _state;

        public float deadzone;
        public float forceFactor;

        /// <summary>
        /// Tracks whether ChargeZoom was requested, so that zoom in and zoom out each run only once
        /// per charge.
        /// </summary>
        public bool zooming;

        Vector2 input;
        /// <summary>
        /// Keyboard mode needs a fresh press of A to begin charging. This is set once that press
        /// happens and cleared only when a keyboard shot fires.
        /// </summary>
        private bool keyboardChargeStarted;

        private void Update()
        {
            // Both axes come from Rewired player 0 and are used raw.
            input = new Vector2(ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL"), ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL"));
            if (input.magnitude > deadzone && currentGolfable != null)
            {
                arrow.Set(input, currentGolfable.transform.position);
            }
            else
            {
                arrow.Hide();
            }

            if (currentGolfable != null)
            {

                switch (_state)
                {
                    case State.normal:

                        if (zooming)
                        {
                            // Releases the zoom once after a charge ends, whether it ended in a
                            // shot or a cancel.
                            currentCamera.ReleaseZoom();
                            zooming = false;
                        }

                        if (!keyboardControls)
                        {
                            // On a gamepad, holding A while aiming is enough, even if A was
                            // pressed before the stick moved.
                            if (ReInput.players.GetPlayer(0).GetButton("A") && input.magnitude > deadzone)
                            {
                                SetState(State.charging);
                            }
                        }
                        else
                        {
                            if (input.magnitude > deadzone)
                            {
                                // On keyboard, the first charge requires the press to happen while
                                // already aiming. After that, holding A keeps re-entering
                                // charging.
                                if (!keyboardChargeStarted)
                                {
                                    if (ReInput.players.GetPlayer(0).GetButtonDown("A"))
                                    {
                                        SetState(State.charging);
                                        keyboardChargeStarted = true;
                                    }
                                }
                                else
                                {
                                    if (ReInput.players.GetPlayer(0).GetButton("A"))
                                    {
                                        SetState(State.charging);
                                    }
                                }
                            }
                        }
                        break;

                    case State.charging:

                        if (!zooming && currentCamera)
                        {
                            currentCamera.ChargeZoom();
                            zooming = true;
                        }

                        if (!keyboardControls)
                        {
                            // Calling SetState again each frame while A is held reapplies the 0.2
                            // time scale and the arrow lock.
                            if(ReInput.players.GetPlayer(0).GetButton("A") && input.magnitude > deadzone)
                            {
                                SetState(State.charging);
                            }
                            // Releasing A always fires, and the cancel check is skipped that
                            // frame. If no release happens and the stick drops into the deadzone,
                            // the charge is dropped with no shot.
                            if (ReInput.players.GetPlayer(0).GetButtonUp("A") && currentGolfable != null)
                            {
                                StartCoroutine(Hit());
                                SetState(State.normal);
                                arrow.TurnOffNow();
                            }
                            else if (input.magnitude < deadzone)
                            {
                                SetState(State.normal);
                            }
                        }
                        else
                        {
                            if(input.magnitude > deadzone && ReInput.players.GetPlayer(0).GetButton("A"))
                            {
                                SetState(State.charging);
                            }

                            if (ReInput.players.GetPlayer(0).GetButtonUp("A") && currentGolfable != null)
                            {
                                StartCoroutine(Hit());
                                SetState(State.normal);
                                arrow.TurnOffNow();
                                keyboardChargeStarted = false;
                            }
                            else if (input.magnitude < deadzone)
                            {
                                SetState(State.normal);
                            }
                        }
                        break;
                }
            }
            else
            {
                // With no ball assigned, the state is forced back to normal each frame, which also
                // holds timeScale at 1.
                SetState(State.normal);
            }
        }

        IEnumerator Hit()
        {
            // The impact parameter scales the arrow length by 20, so a length of 0.5 sends 10.
            AkSoundEngine.SetRTPCValue("wtg_impactForce", arrow.length * 20 , gameObject);
            Audio.Event("wtg_hit", gameObject);

            shotsOnCurrentStage++;

            // Golf and bowling balls have their own hit sounds; other objects reuse their
            // collision sound.
            if (currentGolfable.type == "GolfBall" || currentGolfable.type == "BowlingBall")
            {
                Audio.Event("wtg_hit_" + currentGolfable.type, gameObject);
            }
            else
            {
                Audio.Event("wtg_collision_" + currentGolfable.type, gameObject);
            }

            OnShoot?.Invoke();

            if (shooterStage) currentGolfable.gameObject.SetActive(true);
            // The impulse is arrow length times unit direction times forceFactor. For example, a
            // length of 0.5, a direction of (1, 1) and a forceFactor of 20 give about (7.07,
            // 7.07), which the golfable then multiplies by its hitImpactMultiplier.
            currentGolfable.Hit(arrow.length * arrow.direction.normalized * forceFactor);

            if (shooterStage)
            {
                shooterGhost.Shoot();

                SetState(State.normal);
                currentGolfable = null;
                // The next projectile is parented to the shooter point and kept inactive until the
                // next shot activates it.
                GameObject projectile = Instantiate(shooterObject, shooterPosition.position, Quaternion.Euler(0, 0, 0), shooterPosition);
                shotObjects.Add(projectile.gameObject);

                currentGolfable = projectile.GetComponent<WhatGolfable>();
                currentGolfable.gameObject.SetActive(false);
                currentGolfable._camera = currentCamera;

                //Destroy bullets after 10 have been made
                if(shotObjects.Count > 10)
                {
                    // The list holds the new unfired projectile too, so once an add takes the
                    // count to 11, the oldest shot is destroyed and 10 remain.
                    GameObject oldestShot = shotObjects[0];
                    shotObjects.RemoveAt(0);
                    Destroy(oldestShot);
                }
            }

            yield return null;
        }

        public void InitNewStage()
        {
            shotsOnCurrentStage = 0;
        }

        public void SetState(State newState)
        {
            _state = newState;

            switch (_state)
            {
                case State.normal:
                    // Normal restores real time and a physics step of 0.02.
                    Time.timeScale = 1;
                    Time.fixedDeltaTime = 0.02F;
                    arrow.keyboardLock = false;
                    arrow.TurnOff();
                    break;

                case State.charging:
                    Time.timeScale = 0.2F;
                    // The physics step shrinks by the same factor, to 0.004 game seconds. At a 0.2
                    // time scale that still means one step per 0.02 real seconds, so motion stays
                    // smooth in slow motion.
                    Time.fixedDeltaTime = 0.02F * 0.2f;
                    arrow.keyboardLock = true;
                    arrow.TurnOn();
                    break;
            }
        }
    }
}
