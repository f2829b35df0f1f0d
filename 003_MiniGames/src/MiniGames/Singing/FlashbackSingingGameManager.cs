/*
 * Scripts a sung flashback as one timeline paced by the music repeater's bar and hypermeasure
 * counters. After the snapshot load, it poses the singers and starts the music. It then alternates
 * singing windows with dialogue, each time waiting for hyperMeasureCount to pass a saved value,
 * toggling SetSinging and sending Look and other Yarn commands. It ends with Leeroy's entrance, a
 * blackout flash on the repeater's gunshot and EndScene eight seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Singing
{
    public class FlashbackSingingGameManager : SceneRunner
    {
        public static System.Action OnStartGame;
        public static System.Action OnEndGame;
        public GameObject spotR;

        public SingingReactorRepeater singingReactorRepeater;

        public SpriteRenderer blackout;

        private NpcCharacter _freddie;
        private NpcCharacter _beth;
        private NpcCharacter _george;
        private NpcCharacter _leeroy;
        /// <summary>
        /// Looks up the four characters by name once, before Start's timeline uses them.
        /// </summary>
        void Awake()
        {
            _freddie = NpcCharacter.GetNpcCharacter("Freddie");
            _beth = NpcCharacter.GetNpcCharacter("Beth");
            _george = NpcCharacter.GetNpcCharacter("George");
            _leeroy = NpcCharacter.GetNpcCharacter("Leeroy");
        }

        IEnumerator Start()
        {
            // No staging happens until the snapshot system is idle.
            yield return new WaitUntil(() => SnapshotManager.isWorking == false);

            Audio.State("state_vocal_volume", "normal");
            spotR.SetActive(false);
            // Freddie and Beth, then Beth and George, are set to interact, and Freddie holds
            // Beth's hand, all before the music starts.
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Interact Freddie Beth"));
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Interact Beth George"));
            _freddie.HoldHand("r", "Beth", "l", ".4");
            _freddie.Turn("fr");
            _beth.Turn("fr");

            _freddie.SetExpression(":(");
            _george.SetExpression(":(");
            _beth.SetExpression(":(");
            _george.playerAnimationEvents.CloseEyes();
            yield return new WaitForSeconds(1);

            singingReactorRepeater.StartMusic();
            yield return new WaitForSeconds(.1f);
            // Repeating is asked to begin at about the next bar, 0.1 seconds after StartMusic.
            singingReactorRepeater.StartRepeatingStuffNextBarish();

            // Two bars in, the hypermeasure count is saved. The pattern used below is to wait
            // until the count passes the saved value, which marks the next hypermeasure boundary,
            // then save it again.
            yield return new WaitUntil(() => singingReactorRepeater.barCounter >= 2);
            int hypermeasure = singingReactorRepeater.hyperMeasureCount;

            _george.playerAnimationEvents.OpenEyes();
            DialogueElk.instance.dialogueRunner.StartDialogue("Flashback_Singing_1");
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);

            // The first singing window stays open until noteCount is above zero and then one more
            // hypermeasure boundary passes. Merely waiting does not end it.
            singingReactorRepeater.SetSinging(true);
            yield return new WaitUntil(() => singingReactorRepeater.noteCount > 0);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);

            // Advances the current line and lets one frame pass before the next node starts.
            DialogueUIElk.instance.Next();
            yield return null;

            DialogueElk.instance.dialogueRunner.StartDialogue("Flashback_Singing_2");
            _freddie.StopPoint();
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look George Freddie"));
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look Beth Freddie"));

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(true);

            // Two frames pass after the line advances, before the Look commands are sent.
            DialogueUIElk.instance.Next();
            yield return null;
            yield return null;

            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look Freddie Beth"));
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look George Beth"));
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look Beth Freddie"));
            yield return new WaitUntil(() => singingReactorRepeater.noteCount > 0);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);

            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);

            DialogueElk.instance.dialogueRunner.StartDialogue("Flashback_Singing_3");
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look George Freddie"));
            // This holds two bars before a hypermeasure ends. For example, with 8 bars per
            // hypermeasure it is true on bar 6, 14, 22 and so on, so the tutorial finishes just
            // before the first main hypermeasure.
            yield return new WaitUntil(() => singingReactorRepeater.barCounter % singingReactorRepeater.barsInHyperMeasure == singingReactorRepeater.barsInHyperMeasure - 2);
            singingReactorRepeater.FinishTutorial();

            // Each main hypermeasure below is a pair: singing is on from one boundary and off from
            // the next, with gaze changes at each boundary.
            Debug.Log("Main hypermeasure 1");
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(true);
            DialogueUIElk.instance.Next();
            yield return null;
            yield return null;

            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look Freddie George"));
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look Beth George"));
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look George Beth"));
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);
            yield return null;

            Debug.Log("Main hypermeasure 2");
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look George Freddie"));
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(true);

            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look George Beth"));
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);
            yield return null;

            // From the third main hypermeasure on, the vocal volume state is raised.
            Audio.State("state_vocal_volume", "increased");

            Debug.Log("Main hypermeasure 3");
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look George Freddie"));
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(true);
            DialogueUIElk.instance.Next();
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look George Beth"));
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);
            yield return null;

            spotR.SetActive(true);

            Debug.Log("Main hypermeasure 4");
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look George Freddie"));
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(true);
            // While this last window is open, Leeroy turns angry and walks in. George watches him
            // for four seconds, then looks back as Freddie points at George's left-hand hold
            // target.
            _leeroy.SetExpression(">:(");
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("WalkTo Leeroy 2,fl"));
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look George Leeroy"));
            yield return new WaitForSeconds(4);
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look George Freddie"));
            _freddie.Point("r", _george.armL.holdTarget, .4f);

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);
            // Once singing stops, Leeroy faces front-left and points toward George's look-at
            // point. George smiles and closes his eyes four seconds later.
            DialogueElk.instance.dialogueRunner.DispatchCommandToGameObject(
                new Yarn.Command("Look Leeroy George"));

            _leeroy.Turn("fl");
            _leeroy.SetExpression(":/");
            _leeroy.Point("l", _george.dialogueAgent.lookAt.transform, 7);
            yield return new WaitForSeconds(4);
            _george.SetExpression(":)");
            _george.playerAnimationEvents.CloseEyes();
            yield return new WaitUntil(() => singingReactorRepeater.didGunshot);
            // Once the gunshot is reported, the blackout shows black, then white, for one frame
            // each, then stays black for eight seconds until the scene ends.
            blackout.color = Color.black;
            yield return null;
            blackout.color = Color.white;
            yield return null;
            blackout.color = Color.black;
            yield return new WaitForSeconds(8);
            EndScene();
        }

        protected override void EndScene()
        {
            base.EndScene();
        }
    }
}
