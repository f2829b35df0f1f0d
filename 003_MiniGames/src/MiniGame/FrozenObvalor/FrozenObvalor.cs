/*
 * Drives a scripted mini-game from a single Start coroutine: it waits for the audio managers and
 * starts the Wwise music with bar, beat and user-cue callbacks. It then steps through poke, lift,
 * walk and ending phases, advancing dialogue lines as each condition is met. MusicCallbacks runs
 * on the sound engine callback and only bumps shared counters or stores the last cue name.
 * WaitForNextBeat and WaitForNextBar poll those counters so scene changes land on musical
 * boundaries. Walking progress is read from WalkingController.totalTimeWalked, and each phase
 * switch calls the particle, background and shadow-toggler components behind a blink.
 */
using System;
using System.Collections;
using DG.Tweening;
using Elk;
using Rewired;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Yarn.Unity;
using Random = UnityEngine.Random;

namespace MiniGame.FrozenObvalor
{
    public class FrozenObvalor : SceneRunner
    {
        private readonly bool DEBUG = false;
        
        /// <summary>
        /// background.transform.parent is what gets scaled and hidden in the phases below, so the
        /// background must sit under a parent object.
        /// </summary>
        public SpriteRenderer background;
        /// <summary>
        /// The main shadow and both hand shadows are moved, scaled, disabled and re-enabled
        /// together in each phase.
        /// </summary>
        public SpriteRenderer shadow;
        public SpriteRenderer handRshadow;
        public SpriteRenderer handLshadow;
        public GameObject headLayer;
        public GameObject flowers;

        public Arm rightArm;
        public Arm leftArm;
        public Eye eyeR;
        public Eye eyeL;
        public LiftPoint liftPointR;
        public LiftPoint liftPointL;
        
        public WalkingController walkingController;

        public MasterShadowToggler masterShadowToggler;
        public MasterMasterShadowToggler rockMasterMasterShadowToggler;

        public Flasher flasher;

        public BackgroundController backgroundController;

        public ObvalorParticleController particleController;

        public BlinkController blinkController;

        private uint _playingId;
        /// <summary>
        /// Holds the name of the last user cue the music reported. It is overwritten, not queued,
        /// so only the latest cue can be waited for.
        /// </summary>
        private string _mostRecentCustomCue;
        /// <summary>
        /// _currentBar and _currentBeat only increase. Waiters compare them against a snapshot
        /// rather than a target value, so their absolute counts don't matter.
        /// </summary>
        private int _currentBar;
        private int _currentBeat;

        private void Awake()
        {
            // The walker is switched off before any Update can run, so stick input cannot move the
            // scene or add walking time before the walk phase enables it.
            walkingController.gameObject.SetActive(false);
        }

        private IEnumerator Start()
        {
            // WAIT FOR AUDIO MANAGERS
            yield return new WaitUntil(() => MySceneManager.instance && MySceneManager.instance.isInitialized);
            // Also waits while SnapshotManager reports it is working, so the music events below
            // are not posted mid-transition.
            yield return new WaitUntil(() => !SnapshotManager.isWorking);
            
            // START MUSIC
            Audio.Rtpc("rtpc_frozen_obvalor_move_arm", 0);
            Audio.Event("frozen_game_move_arm");
            // Index -1 switches every particle system off until the first lift finishes.
            particleController.SetParticleSystem(-1, true);
            // Only bar, beat and user-cue callbacks are requested, so MusicCallbacks receives just
            // those three types. This object is passed as the cookie.
            _playingId = AkSoundEngine.PostEvent("frozen_game_start", Audio.staticGameObject, 
                (uint)(AkCallbackType.AK_MusicSyncUserCue | AkCallbackType.AK_MusicSyncBar | AkCallbackType.AK_MusicSyncBeat), MusicCallbacks, this);
            flowers.SetActive(false);

            liftPointR.gameObject.SetActive(false);
            liftPointL.gameObject.SetActive(false);
            walkingController.gameObject.SetActive(false);

            // intro dialogue
            DialogueElk.instance.dialogueRunner.StartDialogue("Start");

            // WAIT FOR CONDITION TO BE FULFILLED
            yield return new WaitUntil(()=> eyeR.wasPoked);
            // The waits run in order: the left eye is only checked after the right one reports a
            // poke, but this wait passes at once if the left eye was poked first.
            yield return new WaitUntil(()=> eyeL.wasPoked);
            // Holds until the right arm leaves its poking state before switching it to liftReady.
            yield return new WaitUntil(() => rightArm.state != Arm.State.poking);
            
            AkSoundEngine.PostEvent("frozen_game_idle", Audio.staticGameObject);

            DialogueUIElk.instance.Next();

            // ENABLE LIFT POINT 
            rightArm.SetState(Arm.State.liftReady);
            liftPointR.gameObject.SetActive(true);
            
            // WAIT FOR CONDITION TO BE FULLFILLED
            yield return new WaitUntil(() => liftPointR.wasActivated);
            
            // Only one lift point is active at a time; the right one is hidden once it has been
            // used.
            liftPointL.gameObject.SetActive(true);
            liftPointR.gameObject.SetActive(false);
            
            // ENABLE SECOND ARM
            leftArm.gameObject.SetActive(true);
            leftArm.SetState(Arm.State.liftReady);
            // Nudges the newly shown left arm upward for a quarter second.
            leftArm.PushDirectionForTime(Vector2.up*2, 0.25f);
            
            // WAIT FOR CONDITION TO BE FULLFILLED
            yield return new WaitUntil(() => liftPointL.wasActivated);
            DialogueUIElk.instance.Next();
            
             // START MUSIC PART1
            AkSoundEngine.PostEvent("frozen_game_part1", Audio.staticGameObject);
            // Quantizes the lift to the music: it waits for the next beat callback, then adds a
            // fixed 0.4 s offset.
            yield return WaitForNextBeat();
            yield return new WaitForSeconds(0.4f);
            
             Audio.Event("frozen_game_lift_obvalor");
             headLayer.transform.DOScale(0.71f, 0.2f);
             Vector3 targetPos = new Vector3(-0.3f, -0.1f, 0);
             handRshadow.transform.DOLocalMove(targetPos, 0.2f);
             handRshadow.transform.DOScale(0.975f, 0.2f);
        
             handLshadow.transform.DOLocalMove(targetPos, 0.2f);
             handLshadow.transform.DOScale(0.975f, 0.2f);
        
             shadow.transform.DOLocalMove(targetPos, 0.2f);
             shadow.transform.DOScale(0.975f, 0.2f);
             // The short 0.2 s lift tweens the head, shadows and background parent together. Only
             // the background tween is awaited, since all of them share the same duration.
             yield return background.transform.parent.DOScale(1, 0.2f).WaitForCompletion();
             yield return new WaitForSeconds(0.5f);
             
             // A long 3.1 s linear pull-back follows. Every tween starts in the same frame with
             // the same duration, so the layers stay in step.
             headLayer.transform.DOScale(0.85f, 3.1f).SetEase(Ease.Linear);
             targetPos =  new Vector3(-3f, -3f, 0);
             handRshadow.transform.DOLocalMove(new Vector3(-3.57f, 0.99f,0), 3.1f).SetEase(Ease.Linear);
             handRshadow.transform.DOScale(0.6f, 3.1f).SetEase(Ease.Linear);
        
             handLshadow.transform.DOLocalMove(new Vector3(-1.67f, -1.37f,0), 3.1f).SetEase(Ease.Linear);
             handLshadow.transform.DOScale(0.6f, 3.1f).SetEase(Ease.Linear);
        
             shadow.transform.DOLocalMove(targetPos, 3.1f).SetEase(Ease.Linear);
             shadow.transform.DOScale(0.6f, 3.1f).SetEase(Ease.Linear);
             // The fade is not yielded; the background scale on the next line has the same 3.1 s
             // duration and is the one awaited.
             shadow.DOFade(0.9f, 3.1f).WaitForCompletion();
             yield return background.transform.parent.DOScale(0.5f, 3.1f).SetEase(Ease.Linear).WaitForCompletion();
             
             // Index 0 starts without prewarm, so particles begin from empty once the lift ends.
             particleController.SetParticleSystem(0, false);
             
             DialogueUIElk.instance.Next();
            // WALK!
            walkingController.gameObject.SetActive(true);
            // The thresholds 3, 12, 26, 43 and 60 are cumulative seconds of forward input, because
            // totalTimeWalked is never reset here. For example, the second wait needs 9 more
            // seconds of walking after the first.
            yield return new  WaitUntil(() => walkingController.totalTimeWalked > 3);

            DialogueUIElk.instance.Next();
            yield return new WaitUntil(() => walkingController.totalTimeWalked > 12);
            
            DialogueUIElk.instance.Next();
            
            // CHANGE TO MIDDLE PART
            yield return WaitForNextBar();
            
            // MUSIC
            AkSoundEngine.PostEvent("frozen_game_part2", Audio.staticGameObject);
            // The music change is posted on one bar boundary and the visual switch waits for the
            // following bar. The blink therefore starts on a bar after the new part has begun.
            yield return WaitForNextBar();
            
            // The changes below run only after the 0.2 s blink coroutine has completed.
            yield return blinkController.Blink(0.2f);
            
            // The overlay shadows are switched off while the shadow togglers put the scene into
            // its shadow variant.
            shadow.enabled = false;
            handLshadow.enabled = false;
            handRshadow.enabled = false;
            
            particleController.SetParticleSystem(1, true);
            masterShadowToggler.SetShadow(true);
            rockMasterMasterShadowToggler.SetShadow(true);
            
            // checkpoint
            DialogueElk.instance.dialogueRunner.StartDialogue("CheckPoint");

            // Fixed delays pace the checkpoint dialogue lines regardless of walking.
            yield return new WaitForSeconds(2);
            
            DialogueUIElk.instance.Next();
            
            yield return new WaitForSeconds(6);
            DialogueUIElk.instance.Next();
            
            // WALK!
            yield return new WaitUntil(() => walkingController.totalTimeWalked > 26);
            
            // CHANGE TO third PART
            yield return WaitForNextBar();
            AkSoundEngine.PostEvent("frozen_game_part3", Audio.staticGameObject);
            
            yield return WaitForNextBar();
            yield return blinkController.Blink(0.2f);
            
            backgroundController.SetBackground(2);
            // From part three on, the scaled background parent is hidden and backgroundController
            // supplies the backdrop.
            background.transform.parent.gameObject.SetActive(false);

            particleController.SetParticleSystem(2, true);
            
            yield return new WaitUntil(() => walkingController.totalTimeWalked > 43);
            
            // CHANGE TO fourth PART
            yield return WaitForNextBar();
            AkSoundEngine.PostEvent("frozen_game_part4", Audio.staticGameObject);
            yield return WaitForNextBar();
            yield return blinkController.Blink(0.2f);
            
            // The flowers first appear in part four.
            flowers.SetActive(true);
            
            backgroundController.SetBackground(3);
            particleController.SetParticleSystem(3, true);
            
            yield return new WaitUntil(() => walkingController.totalTimeWalked > 60);
            yield return WaitForNextBar();
            // The endgame event waits for a bar boundary, like the part changes.
            AkSoundEngine.PostEvent("frozen_game_endgame", Audio.staticGameObject);
            
            yield return new WaitForSeconds(2);
            DialogueElk.instance.dialogueRunner.StartDialogue("End");
            
            yield return WaitForNextBar();
            yield return blinkController.Blink(0.2f);
            
            DialogueUIElk.instance.Next();
            
            // Restores the lift-scene look: the background parent, the overlay shadows, background
            // 0, particle system 0 and the non-shadow sprites.
            background.transform.parent.gameObject.SetActive(true);
            shadow.enabled = true;
            handLshadow.enabled = true;
            handRshadow.enabled = true;

            backgroundController.SetBackground(0);
            
            particleController.SetParticleSystem(0, true);
            masterShadowToggler.SetShadow(false);
            rockMasterMasterShadowToggler.SetShadow(false);

            // Resets the walker's animation speed, stutter and random stepping, then disables it.
            // Its OnDisable then stops the walk animation.
            walkingController.SetSpeed(100);
            walkingController.SetStutter(0);
            walkingController.SetRandom(false);
            walkingController.gameObject.SetActive(false);
            
            // WAIT FOR SCENE EXIT
            yield return new WaitUntil(() => 
                ReInput.players.GetPlayer(0).GetButtonDown("A") || ReInput.players.GetPlayer(0).GetButtonDown("B"));

            // Reached after player 0 presses A or B; EndScene is inherited from SceneRunner.
            EndScene();
        }

        /// <summary>
        /// Runs on the sound engine callback and only mutates fields. The coroutine picks up the
        /// changes by polling them.
        /// </summary>
        private void MusicCallbacks(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info)
        {
            if(DEBUG)Debug.Log("Callback of type " + in_type + " has name " + ((AkMusicSyncCallbackInfo)in_info).userCueName);
            AkMusicSyncCallbackInfo info = (AkMusicSyncCallbackInfo) in_info;
            // Only Beat, Bar and UserCue change state; the other cases do nothing.
            switch (in_type) {
                case AkCallbackType.AK_MusicSyncEntry:
                    break;
                case AkCallbackType.AK_MusicSyncExit:
                    break;
                case AkCallbackType.AK_MusicSyncGrid:
                    break;
                case AkCallbackType.AK_MusicSyncPoint:
                    break;
                case AkCallbackType.AK_MusicSyncBeat:
                    _currentBeat++;
                    break;
                case AkCallbackType.AK_MusicSyncBar:
                    _currentBar++;
                    break;
                case AkCallbackType.AK_Duration:
                    break;
                case AkCallbackType.AK_MusicSyncUserCue:
                    _mostRecentCustomCue = info.userCueName;
                    break;
            }
        }

        private IEnumerator WaitForNextBeat()
        {
            int beat = _currentBeat;
            // Captures the counter at call time and resumes on the first check after any change.
            // For example, called at beat 12, it continues once a callback makes it 13.
            // WaitForNextBar works the same way on bars.
            yield return new WaitUntil(() => !(beat == _currentBeat));
        }
        
        private IEnumerator WaitForNextBar()
        {
            int bar = _currentBar;
            yield return new WaitUntil(() => !(bar == _currentBar));
        }
        
        private IEnumerator WaitForCustomCue(string cueName)
        {
            // Compares against the latest cue only, so if cueName is already the most recent cue,
            // the wait ends on the first check.
            yield return new WaitUntil(() => cueName == _mostRecentCustomCue);
        }
    }
}
