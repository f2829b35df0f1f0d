/*
 * Records notes played on it and replays each one a hyper-measure later through a second reactor,
 * timing both by the Wwise music position. StartMusic posts the music event and enters the
 * tutorial state; FinishTutorial switches the music state to main. Until StartMusic is called,
 * Update does nothing. Each frame, Update reads the playing segment's position, counts bar wraps
 * into barCounter and answers the first due note in the list. React stores notes on the same
 * bar-plus-fraction scale, and the music's exit callback fires both reactors once the main state
 * is reached.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MiniGames
{
    public class SingingReactorRepeater : Reactor
    {
        private readonly bool DEBUG = true;
        public enum State
        {
            off,
            tutorial,
            main
        }

        public string musicStateGroup = "state_music_goodbye";
        public string musicStateTutorial = "tutorial";
        public string musicStateMain = "main";
        public string musicEvent = "ms_goodbye";
        public int barsInHyperMeasure = 4;

        public Reactor playNoteReactor;
        public Reactor playNoteAnswerReactor;
        public Reactor switchReactor;

        public float repeatSync;
        public bool doQuantization;
        [ShowIf(nameof(doQuantization), true)]
        public int quantizeToNumNotesInBar;

        /// <summary>
        /// A reused buffer that GetPlayingSegmentInfo refreshes each frame.
        /// </summary>
        private AkSegmentInfo _segmentInfo = new AkSegmentInfo();
        private uint _playingId;

        /// <summary>
        /// Holds barCounter plus the fraction of the current bar, e.g. 3.25 a quarter of the way
        /// into bar 3.
        /// </summary>
        private float _normalizedTimeLastFrame;
        private List<NoteSave> _noteSaves = new List<NoteSave>();

        private struct NoteSave
        {
            public float time;
            public string noteEvent;
        }

        public State state { get; private set; }
        public bool isRepeatingStuff { get; private set; }
        public bool isSingingTime { get; private set; }
        public int barCounter { get; private set; }
        /// <summary>
        /// Integer division: 9 bars with 4 per hyper-measure gives 2.
        /// </summary>
        public int hyperMeasureCount => barCounter / barsInHyperMeasure;
        public int noteCount => _noteSaves.Count;
        public bool didGunshot { get; private set; }

        private void Awake()
        {
            // Sends the non-singing signal at start; switchReactor must be assigned, since it is
            // called without a null check.
            SetSinging(false);
        }

        public void StartMusic()
        {
            Audio.State(musicStateGroup, musicStateTutorial);
            // Registers for the music exit callback and enables play-position queries, which
            // GetPlayingSegmentInfo in Update relies on.
            _playingId = AkSoundEngine.PostEvent(musicEvent, Audio.staticGameObject, (uint)(AkCallbackType.AK_MusicSyncExit | AkCallbackType.AK_EnableGetMusicPlayPosition), GunshotCallback, this);
            state = State.tutorial;
        }

        public void FinishTutorial()
        {
            Audio.State(musicStateGroup, musicStateMain);
            state = State.main;
        }

        public void StartRepeatingStuffNextBarish()
        {
            isRepeatingStuff = true;
        }

        private void Update()
        {
            // While paused or off, no bars are counted and no notes are answered, so saved notes
            // wait until play resumes.
            if (Pause.instance.isPaused)
                return;

            if (state == State.off)
                return;
            
            // Get barCounter
            float newInHyperMeasureTime = 0;

            AKRESULT result = AkSoundEngine.GetPlayingSegmentInfo(_playingId, _segmentInfo);
            if (result == AKRESULT.AK_Success)
            {
                // The millisecond position is scaled by 0.001 and divided by the bar duration; %1
                // keeps only the fraction within the current bar.
                float normalizedTimInBar = (_segmentInfo.iCurrentPosition * 0.001f / _segmentInfo.fBarDuration) %1;
                // % binds before -, so this compares against last frame's fraction. A drop of more
                // than half a bar means the bar wrapped: 0.02 - 0.95 = -0.93 increments
                // barCounter.
                if (normalizedTimInBar - _normalizedTimeLastFrame % 1 < -0.5f)
                {
                    barCounter++;
                    if(DEBUG)Debug.Log(string.Format("Barcount increased to {0} with normalized time {1}", barCounter, normalizedTimInBar));
                } 

                newInHyperMeasureTime = barCounter + normalizedTimInBar;
                _normalizedTimeLastFrame = newInHyperMeasureTime;
                if(DEBUG)Debug.Log(string.Format("iCurrentPosition {0}, fBarDuration{1}, normalizedTimInBar {2}.",
                    _segmentInfo.iCurrentPosition, _segmentInfo.fBarDuration, normalizedTimInBar));
            }
            else if (DEBUG)
            {
                Debug.LogWarning($"AKRESULT was {result}");
            }

            // check for reactions
            for (int i = 0; i < _noteSaves.Count; i++)
            {
                // A note is due once the music is barsInHyperMeasure bars past its saved time:
                // saved at 2.25 with 4 bars, it plays after 6.25. The break means only one note is
                // answered per frame, and a failed position read leaves the comparison time at 0,
                // so nothing fires.
                if (_noteSaves[i].time + barsInHyperMeasure < newInHyperMeasureTime)
                {
                    if(playNoteAnswerReactor)playNoteAnswerReactor.React(_noteSaves[i].noteEvent);
                    _noteSaves.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Plays the note immediately, then saves it at the last frame's position plus repeatSync
        /// for Update to answer. It returns null, so callers get no coroutine to wait on.
        /// </summary>
        public override Coroutine React(string noteEvent)
        {
            if (playNoteReactor)
            {
                playNoteReactor.React(noteEvent);
            }
            
            // Save to list
            float time;
            if (doQuantization)
            {
                // Rounds the running time to the nearest 1/quantizeToNumNotesInBar: 2.37 with 4
                // gives round(9.48) = 9, so 2.25.
                time = Mathf.Round(_normalizedTimeLastFrame * quantizeToNumNotesInBar) / quantizeToNumNotesInBar;
            }
            else
            {
                time = _normalizedTimeLastFrame;
            }
            _noteSaves.Add(new NoteSave() {time = time + repeatSync, noteEvent = noteEvent});

            return null;
        }

        public void SetSinging(bool doSing)
        {
            isSingingTime = doSing;
            switchReactor.React(isSingingTime ? "singingTime!" : null);
        }
        
        /// <summary>
        /// Registered for the music exit callback. It reacts only in the main state and sets
        /// didGunshot, which nothing in this class clears.
        /// </summary>
        void GunshotCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info)
        {
            if (state == State.main)
            {
                didGunshot = true;
                if(playNoteReactor)playNoteReactor.React();
                if(playNoteAnswerReactor)playNoteAnswerReactor.React();
            }
        }
        
        void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                // Queries the segment again on resume and logs the position when DEBUG is set.
                AkSoundEngine.GetPlayingSegmentInfo(_playingId, _segmentInfo);
                if (DEBUG) Debug.Log(string.Format("hi {0}", _segmentInfo.iCurrentPosition));
            }
        }
    }
}
