/*
 * Runs a scripted singing scene timed against the bar and hypermeasure counters of a
 * SingingReactorRepeater. While the component is enabled, player control is locked, and the static
 * OnStartGame and OnEndGame actions bracket the scene. The Start coroutine waits for the snapshot
 * system, starts the music and dialogue, then repeatedly records hyperMeasureCount and waits for
 * it to grow. It switches SetSinging on and off so that singing and listening turns each last one
 * hypermeasure. A gunshot flag from the repeater triggers a blackout flicker before EndGame, which
 * Escape can also reach early.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MiniGames.Singing
{
    //This is a script for a minigame that coordinates with the Reaktor instrument Deep Shade Four
    //Clunky because I am making it with the intention that it will be tweaked by the sound designers
    public class DreamSingingGameManager : MonoBehaviour
    {
        public static Action OnStartGame;
        public static Action OnEndGame;
        public GameObject spotR;
        public SingingReactorRepeater singingReactorRepeater;
        public SpriteRenderer blackout;
        private NpcCharacter _frigg;
        private NpcCharacter _jalrivo;
        private Character _gelk;

        private void Awake()
        {
            // The three characters are looked up by name once here, and the Start coroutine and
            // EndGame use these references.
            _frigg = NpcCharacter.GetNpcCharacter("Frigg");
            _jalrivo = NpcCharacter.GetNpcCharacter("Jalrivo");
            _gelk = Character.GetCharacter("Gelk");
        }

        private void OnEnable()
        {
            // The lock is keyed on this component, and OnDisable releases it with the same key, so
            // control returns when the object is disabled.
            LockManager.SetLock(this, LockManager.LockType.Everything);

            OnStartGame?.Invoke();
        }

        private void OnDisable()
        {
            LockManager.Unlock(this);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The scene coroutine is stopped first so it runs no further steps after the early
                // exit, including its own EndGame call.
                StopAllCoroutines();
                EndGame();
            }
        }

        private IEnumerator Start()
        {
            // Nothing in the scene starts until SnapshotManager reports that it has finished
            // working.
            yield return new WaitUntil(() => !SnapshotManager.isWorking);
            Audio.State("state_vocal_volume", "normal");
            //play Yarn script for character leading up to game starting
            DialogueElk.instance.dialogueRunner.StartDialogue("Dream Singing 0");
            _frigg.face.LookAt(_gelk.dialogueAgent.lookAt.transform);
            yield return new WaitForSeconds(1f);
            //send key command to start the song
            singingReactorRepeater.StartMusic();
            yield return new WaitForSeconds(.1f);
            singingReactorRepeater.StartRepeatingStuffNextBarish();
            // barCounter reaching 1 means the repeater has counted its first bar, so dialogue 1
            // starts in time with the music.
            yield return new WaitUntil(() => singingReactorRepeater.barCounter >= 1);
            var hypermeasure = singingReactorRepeater.hyperMeasureCount;
            DialogueElk.instance.dialogueRunner.StartDialogue("Dream Singing 1");
            // Waiting for a value above hypermeasure + 1 lets two hypermeasure boundaries pass
            // before the first singing turn opens; for example, a recorded 3 waits for 5.
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure + 1);
           
            singingReactorRepeater.SetSinging(true);
            yield return new WaitUntil(() => singingReactorRepeater.noteCount > 0);
            // Runs only after at least one note is counted, and waits for the bar two before the
            // next hypermeasure boundary. With barsInHyperMeasure 4, barCounter % 4 must equal 2,
            // for example at bar 6 or 10.
            yield return new WaitUntil((() =>
                singingReactorRepeater.barCounter % singingReactorRepeater.barsInHyperMeasure ==
                singingReactorRepeater.barsInHyperMeasure - 2));
            singingReactorRepeater.FinishTutorial();
            // From here, each turn records hyperMeasureCount and waits for it to exceed that
            // value, so a turn lasts until the next hypermeasure starts, whatever the bar length.
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            _jalrivo.Turn("f");
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);
            DialogueUIElk.instance.Next();
            yield return null;
            _frigg.face.LookAt(_gelk.dialogueAgent.lookAt.transform);
            //Frigg turns, comments on soundtrack
            DialogueElk.instance.dialogueRunner.StartDialogue("Dream Singing 2");
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(true);
            DialogueUIElk.instance.Next();
            yield return null;
            _frigg.face.LookAt(_gelk.dialogueAgent.lookAt.transform);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);
            DialogueElk.instance.dialogueRunner.StartDialogue("Dream Singing 3");

            Debug.Log("Main hypermeasure 1");

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(true);
            DialogueUIElk.instance.Next();
            yield return null;
            _frigg.face.LookAt(_gelk.dialogueAgent.lookAt.transform);
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);
            yield return null;
            _frigg.face.LookAt(_gelk.dialogueAgent.lookAt.transform);
            
            // The vocal volume state switches from normal to increased after the third singing
            // turn has ended.
            Audio.State("state_vocal_volume", "increased");
            
            Debug.Log("Main hypermeasure 1");

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(true);
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);
            yield return null;

            Debug.Log("Main hypermeasure 1");

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(true);
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);
            yield return null;
       
            Debug.Log("Main hypermeasure 1");

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(true);
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);
            yield return null;

            Debug.Log("Main hypermeasure 2");

            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(true);
            yield return new WaitUntil(() => singingReactorRepeater.hyperMeasureCount > hypermeasure);
            hypermeasure = singingReactorRepeater.hyperMeasureCount;
            singingReactorRepeater.SetSinging(false);
            // After the last singing turn closes, the scene holds until the repeater sets
            // didGunshot.
            yield return new WaitUntil(() => singingReactorRepeater.didGunshot);

            // Setting black, white, then black on consecutive frames gives a two-frame flash
            // before the screen stays black for five seconds.
            blackout.color = Color.black;
            yield return null;
            blackout.color = Color.white;
            yield return null;
            blackout.color = Color.black;

            yield return new WaitForSeconds(5);
            EndGame();
        }

        /// <summary>
        /// Shared by the Escape path and the end of the coroutine. It advances the dialogue UI
        /// three times, clears _frigg's look target, fires OnEndGame and hands over to the next
        /// snapshot.
        /// </summary>
        private void EndGame()
        {
            DialogueUIElk.instance.Next();
            DialogueUIElk.instance.Next();
            DialogueUIElk.instance.Next();
            _frigg.face.LookAtNothing();
            OnEndGame?.Invoke();
            SnapshotManager.instance.NextSnapshot();
        }
    }
}
