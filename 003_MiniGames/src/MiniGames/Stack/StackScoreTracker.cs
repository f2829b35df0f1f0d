/*
 * Updates the stack counter display and its sounds. The text shows the score, while
 * gameCode.gelkStackCounter sets the colour, the warning rattle and the ping pitch. Update keeps
 * the display shaking every frame while the counter is at 10 or more.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace MiniGames.Stack
{
    public class StackScoreTracker : MonoBehaviour
    {
        public StackGameManager gameCode;
        public TextMeshPro text;
        public ParticleSystem particlePuff;

        string textBefore = "0";

        int oldScore = 0;

        public void ScoreUpdate(int score)
        {
            // oldScore only records whether the rattle is running. The rattle therefore starts
            // once on reaching 10, while the stop event is sent on every update below 10.
            if (gameCode.gelkStackCounter >= 10)
            {
                if (oldScore != 10)
                {
                    Audio.Event("gelkStack_stackRattle");
                }
                oldScore = 10;
            }
            else
            {
                
                oldScore = 0;
                Audio.Event("gelkStack_stopRattle");
            }

            // Colours step with the counter: black below 7, orange from 7, red from 10. The shake
            // is reset only below 7, and the reset comes before the new punch, so the punch still
            // plays.
            if (gameCode.gelkStackCounter < 7)
            {
                ResetShake();
                text.color = new Color32(0, 0, 0, 255);
            }

            transform.DOPunchRotation(new Vector3(0, 0, 10), 0.3f, 10, 0);
            text.text = score.ToString();

            if (gameCode.gelkStackCounter >= 7)
            {
                text.color = new Color32(255, 152, 0, 255);
            }

            if (gameCode.gelkStackCounter >= 10)
            {
                text.color = new Color32(255, 0, 0, 255);
            }

            // A non-zero counter sets the ping pitch to the counter value and plays the ping; zero
            // only resets the pitch.
            if (gameCode.gelkStackCounter != 0)
            {
                Audio.Event("gelkStack_stackShake");
                Audio.Rtpc("gelkStack_stackPingPitch", gameCode.gelkStackCounter);
                Audio.Event("gelkStack_stackPing");
            }
            else if (gameCode.gelkStackCounter == 0)
            {

                Audio.Rtpc("gelkStack_stackPingPitch", 0);
            }

            textBefore = text.text;
        }

        private void Update()
        {
            if (gameCode.gelkStackCounter >= 10)
            {
               transform.DOShakePosition(0.02f, 0.02f, 10, 90, false, true);
            }

            
        }

        public void ResetShake()
        {
            transform.DOComplete();
        }
    }
}
