/*
 * Runs the scene as a coroutine: it starts music and the first dialogue page, then advances a page
 * each time blockCount, kept by AddBlock and RemoveBlock, reaches blockCheckOne, Two and Three in
 * turn, and finally enables the bell. Bell, once started as a coroutine, destroys the hand
 * component and ends the scene a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.Afterlives
{
    public class Afterlives : SceneRunner
    {
        public AfterHand hand;
        public int blockCheckOne;
        public int blockCheckTwo;
        public int blockCheckThree;
        public int blockCount;
        public bool bellClickable;
        IEnumerator Start() {

            Audio.Event("bestoffriends_intro_and_loop");
            DialogueElk.instance.dialogueRunner.StartDialogue("PageOne");
            // Thresholds are checked in order; if the count already meets a later one, that page
            // follows almost at once.
            yield return new WaitWhile(() => blockCount < blockCheckOne);

            DialogueElk.instance.dialogueRunner.StartDialogue("PageTwo");
            yield return new WaitWhile(() => blockCount < blockCheckTwo);

            DialogueElk.instance.dialogueRunner.StartDialogue("PageThree");
            yield return new WaitWhile(() => blockCount < blockCheckThree);

            DialogueElk.instance.dialogueRunner.StartDialogue("Finish");
            bellClickable = true;

            yield return null;
        }

        /// <summary>
        /// Being an iterator, this runs only when started with StartCoroutine; before the finish
        /// page it does nothing.
        /// </summary>
        public IEnumerator Bell() {
            if (bellClickable) {
                Destroy(hand);
                yield return new WaitForSeconds(1f);
                EndScene();
            }
        }

        protected override void EndScene() {
            Audio.Event("mrbospartyklumben_intro_and_main_loop");
            OnSceneEnd?.Invoke();
            PartyGameLauncher.instance.CloseAfterlives();
        }

        public void AddBlock() {
            blockCount += 1;
        }

        public void RemoveBlock() {
            blockCount -= 1;
        }
    }

}
