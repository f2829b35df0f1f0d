/*
 * Drives the faces minigame as one coroutine. The dad face is built until the seal is pressed and
 * saved as a snapshot. The balloon is then swapped, and the mom face is built and saved the same
 * way before the scene ends. Start and end are broadcast through the static actions, and a
 * minigame lock is held while the component is enabled. A skip control stops the sequence, saves
 * both faces at once and ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using MiniGames.Faces;

namespace MiniGames.Faces {
    public class FacesGameManager : MonoBehaviour {
        public static Action OnStartGame;
        public static Action OnEndGame;

        public FacesSeal seal;

        IEnumerator Start() {
            Audio.State("state_minigame", "true");

            OnStartGame?.Invoke();
            yield return null;

            DialogueElk.instance.dialogueRunner.StartDialogue("FaceDad");

            // More than three stickers, so at least four, must be on the balloon before the seal
            // prompt.
            yield return new WaitUntil(() => FacesBalloon.instance.stickerCount > 3);

            DialogueElk.instance.dialogueRunner.StartDialogue("FaceSeal");
            
            yield return new WaitUntil(() => seal.Check());

            // Only a balloon holding exactly 28 stickers lets the seal itself be picked up as a
            // sticker in the mom round.
            bool allDone = FacesBalloon.instance.stickerCount == 28;
            seal.GetComponent<FacesSticker>().disabled = !allDone;

            // Waiting for the one-frame clear leaves only the current face in the render texture
            // when it is read.
            yield return FacesCamera.instance.Clear();
            FacesCamera.instance.SaveFace("dad");

            yield return null;

            yield return FacesBalloon.instance.ExitCr();
            FacesBalloon.instance.Clear();
            yield return FacesBalloon.instance.EnterCr();

            DialogueElk.instance.dialogueRunner.StartDialogue("FaceMom");

            yield return new WaitUntil(() => seal.Check() && FacesBalloon.instance.stickerCount > 0);

            yield return FacesCamera.instance.Clear();
            FacesCamera.instance.SaveFace("mom");

            yield return null;

            yield return FacesBalloon.instance.ExitCr();
            FacesBalloon.instance.Clear();

            DialogueElk.instance.dialogueRunner.StartDialogue("FaceEnd");

            yield return new WaitForSeconds(3);
            DialogueUIElk.instance.Next();

            EndGame();
        }

        void Update() {
            if (DebugControls.GetSkipScene()) {
                StopAllCoroutines();
                FacesCamera.instance.SaveFace("dad");
                FacesCamera.instance.SaveFace("mom");
                EndGame();
            }
        }

        void EndGame() {
            OnEndGame?.Invoke();
            Audio.State("state_minigame", "false");
            SnapshotManager.instance.NextSnapshot();
        }

        private void OnEnable() {
            LockManager.SetLock(this, LockManager.LockType.minigame);
        }

        private void OnDisable() {
            LockManager.Unlock(this);
        }
    }
}
