/*
 * Runs the whole minigame as one coroutine that plays every stage in order. For each stage it
 * activates the stage camera, opens the fade on the ball and copies the stage data into the
 * player. It then waits for a first shot through OnShoot, and waits again for the hole to set
 * stageCompleted. It picks the closing dialogue by shot count, removes control, closes the fade on
 * the hole and disables the camera. Update restores time after a hit-stop, keeps the input mode in
 * sync and offers a debug skip.
 */
using Rewired;
using System.Collections;
using UnityEngine;

namespace MiniGames.What
{
    public class WhatTheGolf : SceneRunner
    {
        public WhatPlayer player;
        public WhatArrow arrow;
        public WhatFader fader;

        public WhatStage[] stages;

        int currentStage;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(1f);

            Audio.Event("wtg_wtg_start");

            // level cycle
            for (currentStage = 0; currentStage < stages.Length; currentStage++)
            {
                //Set new stage camera
                stages[currentStage].stageCamera.gameObject.SetActive(true);
                // The player's camera must be set before any shot, because charging zooms through
                // it.
                player.currentCamera = stages[currentStage].stageCamera;

                //Play intro animation
                fader.transform.position = stages[currentStage].golfable.transform.position;
                fader.OpenFade();

                //New Stage data initialiaze
                player.InitNewStage();
                // The shooter fields are only overwritten on shooter stages, and normal stages
                // ignore them.
                player.shooterStage = stages[currentStage].shooterStage;
                if (stages[currentStage].shooterStage)
                {
                    player.shooterPosition = stages[currentStage].shooterPosition;
                    player.shooterObject = stages[currentStage].shooterObject;
                    player.shooterGhost = stages[currentStage].shooterGhost;
                }
                player.currentGolfable = stages[currentStage].golfable;
                // The ball needs this camera for its impact shake.
                player.currentGolfable._camera = stages[currentStage].stageCamera;
                player.SetState(WhatPlayer.State.normal);

                //Start dialogue
                DialogueElk.instance.dialogueRunner.StartDialogue(stages[currentStage].dialogueNode);

                //Wait until player starts hitting the ball
                bool didShoot = false;
                // A local handler is subscribed just for this wait and removed afterward, so
                // earlier stages leave no listeners behind.
                System.Action onShoot = () => didShoot = true;
                player.OnShoot += onShoot;
                yield return new WaitUntil(() => didShoot);
                player.OnShoot -= onShoot;

                // If the dialogue has 2 lines, advance to the next one.
                if (stages[currentStage].twoLinesOfDialogue)
                {
                    DialogueUIElk.instance.Next();
                }

                //Wait until stage is completed
                yield return new WaitUntil(() => stages[currentStage].stageCompleted);

                //End of stage

                if(player.shotsOnCurrentStage == 1)
                {
                    DialogueElk.instance.dialogueRunner.StartDialogue("FinishedHoleOne");
                }
                else if(player.shotsOnCurrentStage == 2)
                {
                    DialogueElk.instance.dialogueRunner.StartDialogue("FinishedHoleTwo");              
                }
                else
                {
                    DialogueElk.instance.dialogueRunner.StartDialogue("FinishedHoleMore");
                }

                Audio.Event("wtg_stageComplete");

                //Turn off player controls until cinematic is complete
                player.SetState(WhatPlayer.State.normal);
                player.arrow.Hide();
                // Clearing the ball makes the player hold itself in normal and ignore input until
                // the next stage assigns one.
                player.currentGolfable = null;

                //Play end animation
                yield return new WaitForSeconds(1.2f);
                fader.transform.position = stages[currentStage].hole.transform.position;
                fader.CloseFade();
                // This wait matches the 1.2 second CloseFade duration.
                yield return new WaitForSeconds(1.2f);

                //Disable stage
                WhatConfetti.instance._particleSystem.Clear();
                stages[currentStage].stageCamera.gameObject.SetActive(false);
            }

            Debug.Log("Game finished");
            Audio.Event("wtg_wtg_stop");
            EndScene();
        }

        IEnumerator RestartTime()
        {
            // Realtime waiting is required because a scaled wait would never end while timeScale
            // is 0.
            yield return new WaitForSecondsRealtime(0.01F);

            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02F;
        }

        protected override void Update()
        {
            base.Update();

            // A time scale of 0 only comes from a golfable's hit-stop. Every frame it stays frozen
            // starts another restore, and each restore sets the same values.
            if (Time.timeScale == 0)
            {
                StartCoroutine(RestartTime());
            }


            // Any control type other than joystick puts both the arrow and the player into
            // keyboard mode.
            bool useKeyboard = (ControlsManager.instance.currentControlType != ControllerType.Joystick);
            arrow.keyboardControls = useKeyboard;
            player.keyboardControls = useKeyboard;

            if (DebugControls.isDeveloperOrEditor && Input.GetKeyDown(KeyCode.F))
            {
                // Marks the current stage done, just as the hole would.
                stages[currentStage].stageCompleted = true;
            }
        }
    }
}
