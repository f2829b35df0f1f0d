/*
 * Runs a rhythm drinking mini-game scene whose script is paced by Wwise music-sync callbacks.
 * Start posts the first music event and registers MusicCallback for beat, entry and user-cue
 * notifications. MusicCallback sets the flags _didEntryCallback and _didCustomCallback, which
 * Start polls with WaitUntil and clears after each wait. Between segments Start posts the next
 * music segment, resets or stops the game master, the other characters and the player at a new
 * speed, and steps the dialogue. Each play phase repeats DoRound, which reveals a card, times the
 * player's answer and plays a success or a drink penalty, until a user cue arrives.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MiniGames.Drinking
{
    public class DrinkingGameController : SceneRunner
    {
        public DrinkingDrink drink;
        public DrinkingGameMaster gameMaster;
        public DrinkingPlayer player;
        public SpriteRenderer background;
        public DrinkingOtherCharacters drinkingOtherCharacters;

        /// <summary>
        /// Raised from MusicCallback on every beat of the music; it is static, so listeners can
        /// subscribe without a reference to this controller.
        /// </summary>
        public static event Action OnBeat;

        private GrabBag _grabbag = new GrabBag(8);
        private AudioSource _audioSource;
        private uint _playingId = 0;

        /// <summary>
        /// Each flag is set from MusicCallback and cleared by Start right after the wait it
        /// satisfies; a flag left true would let the next WaitUntil pass at once and skip a
        /// segment.
        /// </summary>
        private bool _didEntryCallback = false;
        private bool _didCustomCallback = false;

        void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        private IEnumerator Start()
        {
            // Waits until SnapshotManager is no longer working before the music starts.
            yield return new WaitUntil(() => { return !SnapshotManager.isWorking; });
            // Only beat, entry and user-cue notifications are requested, and this instance is
            // passed as the cookie; the returned playing id is kept in _playingId.
            _playingId = AkSoundEngine.PostEvent("drinking_game_a1_bpm_97", Audio.staticGameObject, (uint)(AkCallbackType.AK_MusicSyncBeat | AkCallbackType.AK_MusicSyncEntry | AkCallbackType.AK_MusicSyncUserCue), MusicCallback, this);

            // An entry callback marks the start of the next music segment, so each new segment is
            // posted only after one arrives.
            yield return new WaitUntil(() => { return _didEntryCallback; });
            _didEntryCallback = false;
            Audio.Event("drinking_game_b1_bpm_107");
            // Speed 1 matches the 97 bpm first segment; later speeds are tempo ratios, e.g. 107/97
            // = 1.1030928 for the 107 bpm segments.
            gameMaster.Reset(1f);
            drinkingOtherCharacters.Reset(1f);
            player.Reset(1f);
            yield return new WaitForSeconds(1f);
            drink.Round(0);
            yield return new WaitForSeconds(2f);
            drink.Clear();

            DialogueElk.instance.dialogueRunner.StartDialogue("Instructions");
            yield return new WaitForSeconds(1.8f);
            DialogueUIElk.instance.Next();
            yield return new WaitForSeconds(1.8f);
            DialogueUIElk.instance.Next();
            yield return new WaitForSeconds(1.8f);
            DialogueUIElk.instance.Next();


            yield return new WaitUntil(() => { return _didEntryCallback; });
            _didEntryCallback = false;
            Audio.Event("drinking_game_a2_bpm_107");
            DialogueUIElk.instance.Next();
            
            gameMaster.Reset(1.1030928f);
            drinkingOtherCharacters.Reset(1.1030928f);
            player.Reset(1.1030928f);

            // The cue flag is only tested between rounds, so a round already running always
            // finishes before the phase ends.
            while (!_didCustomCallback)
            {
                yield return DoRound(1.5f, waitTime: 1f, doRotate: false, otherCharactersSuccessRate: 0.95f, animationSpeed: 1.1030928f);
            }
            // Cleared so the next play phase waits for a fresh user cue.
            _didCustomCallback = false;

            yield return new WaitUntil(() => { return _didEntryCallback; });
            _didEntryCallback = false;

            Audio.Event("drinking_game_b2_bpm_117");
            gameMaster.Stop();
            drinkingOtherCharacters.Stop();
            player.Stop();

            drink.Round(1);
            yield return new WaitForSeconds(2f);
            drink.Clear();
            DialogueElk.instance.dialogueRunner.StartDialogue("Round2");
            yield return new WaitForSeconds(2f);
            DialogueUIElk.instance.Next();
            yield return new WaitForSeconds(2f);
            DialogueUIElk.instance.Next();

            yield return new WaitUntil(() => { return _didEntryCallback; });
            _didEntryCallback = false;
            Audio.Event("drinking_game_a3_bpm_117");
            DialogueUIElk.instance.Next();

            gameMaster.Reset(1.2061856f);
            drinkingOtherCharacters.Reset(1.2061856f);
            player.Reset(1.2061856f);

            // Start and stop the actors, lift the drink and step the dialogue, so these bags are
            // created per phase; Grab() results pick the feint type and whether the card rotates.
            GrabBag grabBagFeintType = new GrabBag(2);
            GrabBag grabBagRotate = new GrabBag(4);

            while (!_didCustomCallback)
            {
                yield return DoRound(1.25f, feintType: (DrinkingGameMaster.FeintType)grabBagFeintType.Grab(), trickyEyes: true, waitTime: 0.8f, doRotate: grabBagRotate.Grab() == 0, otherCharactersSuccessRate: 0.9f, animationSpeed: 1.2061856f);
            }
            _didCustomCallback = false;

            yield return new WaitUntil(() => { return _didEntryCallback; });
            _didEntryCallback = false;
            Audio.Event("drinking_game_b3_bpm_127");
            gameMaster.Stop();
            drinkingOtherCharacters.Stop();
            player.Stop();

            drink.Round(2);
            yield return new WaitForSeconds(2f);
            drink.Clear();
            DialogueElk.instance.dialogueRunner.StartDialogue("Round3");
            yield return new WaitForSeconds(2f);
            DialogueUIElk.instance.Next();
            yield return new WaitForSeconds(2f);
            DialogueUIElk.instance.Next();
            yield return new WaitForSeconds(2f);
            DialogueUIElk.instance.Next();

            // Two entry callbacks are consumed here, so the a4 segment starts one segment boundary
            // later than in earlier transitions.
            yield return new WaitUntil(() => { return _didEntryCallback; });
            _didEntryCallback = false;
            yield return new WaitUntil(() => { return _didEntryCallback; });
            _didEntryCallback = false;
            Audio.Event("drinking_game_a4_bpm_127");
            DialogueUIElk.instance.Next();

            gameMaster.Reset(1.3092784f);
            drinkingOtherCharacters.Reset(1.3092784f);
            player.Reset(1.3092784f);

            GrabBag grabBagTrick = new GrabBag(2);

            while (!_didCustomCallback)
            {
                yield return DoRound(canTrick: grabBagTrick.Grab() == 0, allowCard5: true, trickyEyes: true, waitTime: 0.5f, otherCharactersSuccessRate: 0.85f, animationSpeed: 1.3092784f);
            }
            _didCustomCallback = false;

            yield return new WaitUntil(() => { return _didEntryCallback; });
            _didEntryCallback = false;
            Audio.Event("drinking_game_b4_bpm_137");
            gameMaster.Stop();
            drinkingOtherCharacters.Stop();
            player.Stop();

            drink.Round(3);
            yield return new WaitForSeconds(1f);
            drink.Clear();
            DialogueElk.instance.dialogueRunner.StartDialogue("Round4");
            yield return new WaitForSeconds(4f);
            DialogueUIElk.instance.Next();

            yield return new WaitUntil(() => { return _didEntryCallback; });
            _didEntryCallback = false;
            Audio.Event("drinking_game_endchord");
            DialogueUIElk.instance.Next();

            // The three Reset coroutines are all started before any is awaited, so they run
            // together and the loop ends once the slowest has finished.
            foreach(Coroutine cr in new Coroutine[3]{gameMaster.Reset(1.4123712f), drinkingOtherCharacters.Reset(1.4123712f), player.Reset(1.4123712f)})
            {
                yield return cr;
            }

            grabBagTrick = new GrabBag(2);
            grabBagFeintType = new GrabBag(2);
            GrabBag grabBagAllowCard5 = new GrabBag(6);
            grabBagRotate = new GrabBag(3);
            // Four fixed rounds with a 0.75 s reaction window come first; the looping rounds after
            // them allow only 0.5 s.
            for (int i = 0; i < 4; i++)
            {
                // trickyEyes is true when Random.value exceeds 0.6, about 40% of rounds.
                yield return DoRound(reactionTime: 0.75f, canTrick: grabBagTrick.Grab() == 0, feintType: (DrinkingGameMaster.FeintType)grabBagFeintType.Grab(), allowCard5: grabBagAllowCard5.Grab() == 0, trickyEyes: UnityEngine.Random.value > 0.6f, wrongFeintCard: true, waitTime: 0.1f, doRotate: grabBagRotate.Grab() != 0, otherCharactersSuccessRate: 0.7f, animationSpeed: 1.4123712f);
            }
            grabBagTrick = new GrabBag(2);
            grabBagFeintType = new GrabBag(2);
            grabBagRotate = new GrabBag(2);
            while (!_didCustomCallback)
            {
                yield return DoRound(reactionTime: 0.5f, canTrick: grabBagTrick.Grab() == 0, feintType: (DrinkingGameMaster.FeintType)grabBagFeintType.Grab(), trickyEyes: UnityEngine.Random.value > 0.6f, wrongFeintCard: true, waitTime: 0.01f, otherCharactersSuccessRate: 0.6f, doRotate: grabBagRotate.Grab() != 0, animationSpeed: 1.4123712f);
            }
            _didCustomCallback = false;

            yield return new WaitUntil(() => { return _didEntryCallback; });
            _didEntryCallback = false;
            gameMaster.Stop();
            drinkingOtherCharacters.Stop();
            player.Stop();
            // The fifth drink animation plays, then after four seconds the scene ends.
            drink.Round(4);
            yield return new WaitForSeconds(4f);
            EndScene();
            yield break;
        }

        /// <summary>
        /// Stops the game master, the other characters and the player before the base scene
        /// teardown runs.
        /// </summary>
        protected override void EndScene()
        {
            gameMaster.Stop();
            drinkingOtherCharacters.Stop();
            player.Stop();
            base.EndScene();
        }


        /// <summary>
        /// Plays one round and finishes after the actors are reset. The player must reveal a card
        /// within reactionTime after the master's reveal. The round is a success if the player's
        /// card matches the master's, or if the master shows card 4 and the player does not
        /// respond. All other outcomes play a failure and a drink animation.
        /// </summary>
        private IEnumerator DoRound(float reactionTime = 1f, bool canTrick = false, DrinkingGameMaster.FeintType feintType = DrinkingGameMaster.FeintType.noFeint, bool allowCard5 = false, bool trickyEyes = false, bool wrongFeintCard = false, float waitTime = 2f, bool doRotate = false, float otherCharactersSuccessRate = 1, float animationSpeed = 1f) {
            yield return gameMaster.WaitInAnticipation(waitTime);

            player.SetControllable();
            player.SetAnimationSpeed(animationSpeed);

            Coroutine revelationCr = gameMaster.RevealRandomCard(canTrick, feintType, allowCard5, trickyEyes, wrongFeintCard, doRotate, animationSpeed);

            // The delay scales inversely with speed, e.g. 0.15 / 1.2061856 ≈ 0.124 s. After it,
            // the round waits for the reveal coroutine itself.
            yield return new WaitForSeconds(0.15f / animationSpeed);
            yield return revelationCr;
            float time = Time.time;
            // The wait ends when the player starts or completes a reveal, or once more than
            // reactionTime has passed since the reveal finished.
            yield return new WaitUntil(() => { return player.state == DrinkingPlayer.State.cardRevealed || player.state == DrinkingPlayer.State.revealingCard || Time.time - time > reactionTime; });
            // Recomputed after the wait, so timeOut is true only when the timer condition ended
            // it.
            bool timeOut = Time.time - time > reactionTime;
            // A timeout on any card except 4 is a failure and plays the slower drink, while on
            // card 4 holding back counts as correct.
            if (timeOut && gameMaster.revealedCardNum != 4) {
                player.SetPassive();
                gameMaster.BlinkFail();
                StartCoroutine(gameMaster.Dance(1));
                Audio.Event("drinking_game_failure");
                yield return player.LookSad();
                yield return drink.SLOWDRINK();
            }
            else if(gameMaster.revealedCardNum == 4 & timeOut)
            {
                Audio.Event("drinking_game_success");
                StartCoroutine(player.Dance(0.4f));
            }
            else
            {
                // The player may still be mid-reveal here, so the comparison waits until their
                // card is fully revealed.
                yield return new WaitUntil(() => { return player.state == DrinkingPlayer.State.cardRevealed; });
                // The !timeOut test repeats what reaching this branch already implies, since a
                // timeout always takes one of the first two branches.
                if (gameMaster.revealedCardNum == player.revealedCardNum && !timeOut)
                {
                    Audio.Event("drinking_game_success");
                    StartCoroutine(player.Dance(0.4f));
                }else{
                    StartCoroutine(gameMaster.Dance(1));
                    gameMaster.BlinkFail();
                    Audio.Event("drinking_game_failure");
                    yield return player.LookSad();
                    yield return drink.DRINK();
                }
            }

            // The pause also scales with speed. Only the player's Reset is awaited, while the game
            // master resets alongside it.
            yield return new WaitForSeconds(0.5f / animationSpeed);
            gameMaster.Reset(animationSpeed);
            yield return player.Reset(animationSpeed);
        }

        private void MusicCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info)
        {
            // The cast assumes music-sync info, which holds for the three callback types
            // registered in Start.
            AkMusicSyncCallbackInfo musicSyncInfo = (AkMusicSyncCallbackInfo)in_info;
            Debug.Log("Music Callback! " + in_type);

            switch (in_type)
            {
                case AkCallbackType.AK_MusicSyncBeat:
                    // Invoked with ?. so a beat with no subscribers does nothing.
                    OnBeat?.Invoke();
                    break;
                case AkCallbackType.AK_MusicSyncEntry:
                    // Runs from the sound engine's callback and only sets flags; Start reads and
                    // clears them on its next frame check.
                    _didEntryCallback = true;
                    break;
                case AkCallbackType.AK_MusicSyncUserCue:
                    _didCustomCallback = true;
                    break;
            }
        }
    }
}
