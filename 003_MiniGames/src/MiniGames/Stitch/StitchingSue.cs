/*
 * Scripts the stitching scene as one coroutine: after snapshots finish, it starts dialogue at the
 * first stitch, advances it at the second, and once targetStitchCount is reached starts the
 * closing dialogue and arms tightening. After the needle enters tighten it waits
 * timeBeforeEndScene seconds and ends the scene.
 */
using System.Collections;
using UnityEngine;

namespace MiniGames.Stitch {
    public class StitchingSue : SceneRunner {
        public static StitchingSue instance;

        public StitchNeedle stitchNeedle;

        public int targetStitchCount = 1;

        public float timeBeforeEndScene = 2f;

        private int _stitchCount;

        private void Awake() {
            instance = this;
        }
        
        private IEnumerator Start() {
            yield return new WaitUntil(() => SnapshotManager.isWorking == false);
            
            Audio.Event("stitch_hook_movement_in_wound");

            yield return new WaitUntil(() => _stitchCount >= 1);
            DialogueElk.instance.dialogueRunner.StartDialogue("FirstStitch");

            yield return new WaitUntil(() => _stitchCount >= 2);
            DialogueUIElk.instance.Next();

            // The waits run in order, so even with targetStitchCount 1 the closing dialogue needs
            // two stitches.
            yield return new WaitUntil(() => _stitchCount >= targetStitchCount);
            DialogueElk.instance.dialogueRunner.StartDialogue("EnoughStitches");
            
            stitchNeedle.SetReadyForTighten();

            yield return new WaitUntil(() => stitchNeedle.state == StitchNeedle.State.tighten);
            yield return new WaitForSeconds(timeBeforeEndScene);
            EndScene();
        }

        public void DoStitch() {
            _stitchCount++;
        }

        protected override void EndScene() {
            Audio.Event("stitch_hook_movement_stop");
            base.EndScene();
        }
    }
}
