/*
 * Scripts the squirrel minigame as a SceneRunner coroutine: opening dialogue, a wait for the first
 * placed part, then a wait until more than five parts are placed or the seal is activated. It then
 * activates the seal, plays the finishing dialogue, and ends the scene once SquirrelSeal sets
 * sealSquozed.
 */
using System.Collections;
using UnityEngine;

namespace MiniGames.Squirrel
{
    public class SquirrelTrapGame : SceneRunner
    {
        public SquirrelSeal seal;
        public SquirrelInstructions instructionsPanel;
        public bool trapSprung;
        public bool sealSquozed;
        private float _timer;

        // Start is called before the first frame update
        IEnumerator Start()
        {
            yield return new WaitUntil(() => !SnapshotManager.isWorking);

            DialogueElk.instance.dialogueRunner.StartDialogue("SquirrelGameStart");
            //Yarn begins
            yield return new WaitForSeconds(5f);

            DialogueUIElk.instance.Next();
            // WaitForSeconds uses scaled time, so this delay and the other timed waits stall while
            // TimeStopper holds the time scale at zero.
            yield return new WaitForSeconds(3f);

            //wait until a part is placed
            yield return new WaitUntil(() => SquirrelPlayArea.instance.totalParts > 0);
            instructionsPanel.FadeOut();
            DialogueUIElk.instance.Next();

            //wait until seal is ready to squeeze
            yield return new WaitUntil(() => ReadyToFinish());
            seal.activated = true;
            DialogueElk.instance.dialogueRunner
                .StartDialogue("SquirrelGameReadyToFinish");
            yield return new WaitUntil(() => sealSquozed);
            yield return new WaitForSeconds(.5f);
            Audio.Event("sq_game_stopAll");

            EndScene();

            //stop music and end game
        }

        bool ReadyToFinish()
        {
            if (SquirrelPlayArea.instance.totalParts > 5 || seal.activated)
            
                return true;
            return false;
        }
    }
}
