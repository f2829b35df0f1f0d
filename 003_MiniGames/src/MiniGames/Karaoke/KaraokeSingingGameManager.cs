/*
 * Scripts the dream karaoke scene as one coroutine that waits on the SingingReactorRepeater's bar
 * and hypermeasure counters and acts on them. Once snapshot work is idle, it starts the music and
 * the first dialogue. It then runs a tutorial stretch that ends only after the player has sung a
 * note. After that it switches the repeater's singing flag off and on at each hypermeasure
 * boundary while stepping the dialogue along. When the repeater reports the gunshot, the blackout
 * sprite flickers, five seconds pass, and EndScene advances the remaining dialogue and clears
 * Frigg's gaze before SceneRunner finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.Karaoke
{
    public class KaraokeSingingGameManager : SceneRunner
    {
        public static System.Action OnStartGame;
        public static System.Action OnEndGame;
        
        public GameObject spotR;
        public SingingReactorRepeater singingReactorRepeater;
        public SpriteRenderer blackout;

        /// <summary>
        /// Looked up by name in Awake so that Start, which runs later, can aim Frigg's face at
        /// Beth's look-at target.
        /// </summary>
        NpcCharacter _frigg;
        Character _beth;

        void Awake() {
            _frigg = NpcCharacter.GetNpcCharacter("Frigg");
            _beth = Character.GetCharacter("Beth");
        }

        IEnumerator Start() {

            // State setting, dialogue and music all wait until SnapshotManager no longer reports
            // that it is working.
            yield return new WaitUntil (() => !SnapshotManager.isWorking);

            Audio.State("state_vocal_volume", "normal");

            DialogueElk.instance.dialogueRunner.StartDialogue("DreamSinging0");

            _frigg.face.LookAt(_beth.dialogueAgent.lookAt.transform);

            yield return new WaitForSeconds(1f);

            singingReactorRepeater.StartMusic();
            yield return null;
            singingReactorRepeater.StartRepeatingStuffNextBarish();
            yield return new WaitUntil(() => singingReactorRepeater.barCounter >= (1));
            // Captured once the first bar has been counted. The next wait needs the count to pass
            // this value by two: a value of 0 here waits until the counter reads 2. DreamSinging1
            // therefore runs over at least one full hypermeasure.
            int hypermeasure = singingReactorRepeater.hyperMeasureCount;

            DialogueElk.instance.dialogueRunner.StartDialogue("DreamSinging1");

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure + 1);

            singingReactorRepeater.SetSinging(true);

            yield return new WaitUntil(() => singingReactorRepeater.noteCount > 0);
            // The tutorial closes only after at least one note has been sung and the bar counter
            // sits two bars before the end of a hypermeasure. With barsInHyperMeasure 4 this means
            // barCounter % 4 == 2, i.e. bars 2, 6, 10 and so on.
            yield return new WaitUntil(() => singingReactorRepeater.barCounter % singingReactorRepeater.barsInHyperMeasure == singingReactorRepeater.barsInHyperMeasure - 2);
            singingReactorRepeater.FinishTutorial();
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            // hypermeasure is refreshed before every wait so each wait covers exactly one new
            // hypermeasure.
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);

            // From here on, each block sets the singing flag, waits for hyperMeasureCount to rise
            // past the stored value and then stores the new count. The flag therefore alternates
            // off and on once per hypermeasure, ending with off before the gunshot wait.
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);
            // The dialogue UI is advanced and one frame passes before Frigg is re-aimed at Beth
            // and the next dialogue starts. The same Next, frame, LookAt order recurs at each
            // later turn.
            DialogueUIElk.instance.Next();
            yield return null;
            _frigg.face.LookAt(_beth.dialogueAgent.lookAt.transform);
            DialogueElk.instance.dialogueRunner.StartDialogue("DreamSinging2");
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;

            singingReactorRepeater.SetSinging(true);
            DialogueUIElk.instance.Next();
            yield return null;
            _frigg.face.LookAt(_beth.dialogueAgent.lookAt.transform);

            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;

            singingReactorRepeater.SetSinging(false);
            DialogueElk.instance.dialogueRunner.StartDialogue("DreamSinging3");

            Debug.Log("Main hypermeasure 1");

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure );
            hypermeasure = singingReactorRepeater.hyperMeasureCount;

            singingReactorRepeater.SetSinging(true);
            DialogueUIElk.instance.Next();
            yield return null;
            _frigg.face.LookAt(_beth.dialogueAgent.lookAt.transform);

            

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure );
            hypermeasure = singingReactorRepeater.hyperMeasureCount;

            singingReactorRepeater.SetSinging(false);
            yield return null;
            _frigg.face.LookAt(_beth.dialogueAgent.lookAt.transform);

            // From this turn on, the vocal volume state is increased instead of the normal value
            // set at the start.
            Audio.State("state_vocal_volume", "increased");

            Debug.Log("Main hypermeasure 1" );

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure );
            hypermeasure = singingReactorRepeater.hyperMeasureCount;

            singingReactorRepeater.SetSinging(true);

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure );
            hypermeasure = singingReactorRepeater.hyperMeasureCount;

            singingReactorRepeater.SetSinging(false);
            yield return null;

            Debug.Log("Main hypermeasure 1" );

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure );
            hypermeasure = singingReactorRepeater.hyperMeasureCount;

            singingReactorRepeater.SetSinging(true);

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure );
            hypermeasure = singingReactorRepeater.hyperMeasureCount;

            singingReactorRepeater.SetSinging(false);
            yield return null;
            
            Debug.Log("Main hypermeasure 1" );

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure );
            hypermeasure = singingReactorRepeater.hyperMeasureCount;

            singingReactorRepeater.SetSinging(true);

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure );
            hypermeasure = singingReactorRepeater.hyperMeasureCount;

            singingReactorRepeater.SetSinging(false);
            yield return null;

            Debug.Log("Main hypermeasure 2" );

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure );
            hypermeasure = singingReactorRepeater.hyperMeasureCount;

            singingReactorRepeater.SetSinging(true);

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure );
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            
            singingReactorRepeater.SetSinging(false);

            // With singing already off, waits for the repeater to flag the gunshot. The blackout
            // then shows black, white for one frame, and black again, and holds for five seconds.
            yield return new WaitUntil(() => singingReactorRepeater.didGunshot );
            blackout.color = Color.black;
            yield return null;
            blackout.color = Color.white;
            yield return null;
            blackout.color = Color.black;
            yield return new WaitForSeconds(5f);

            EndScene();
        }

        /// <summary>
        /// Steps the dialogue UI forward three times, clears Frigg's look-at target, and then lets
        /// SceneRunner end the scene.
        /// </summary>
        protected override void EndScene() {
            DialogueUIElk.instance.Next();
            DialogueUIElk.instance.Next();
            DialogueUIElk.instance.Next();
            _frigg.face.LookAtNothing();
            base.EndScene();
        }

    }
}
