/*
 * Plays a video scene. Subtitles follow the video player's clock, and movement and interaction
 * stay locked until the video plays plus waitTimeBeforeFadingIn seconds. Pause and unpause stop
 * and resume the video, and reaching the end of the clip ends the scene. Handlers are added in
 * OnEnable and removed in OnDisable, so a disabled manager stops reacting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

namespace MiniGames.ObrorioVideo
{
    public class ElkVideoManager : SceneRunner
    {
        public VideoPlayer videoPlayer;
        public SubtitleDisplayer subtitleDisplayer;

        public float waitTimeBeforeFadingIn;

        protected override void OnEnable()
        {
            base.OnEnable();
            videoPlayer.loopPointReached += HandleVideoEnd;
            Pause.OnPause += HandlePause;
            Pause.OnUnpause += HandleUnpause;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            videoPlayer.loopPointReached -= HandleVideoEnd;
            Pause.OnPause -= HandlePause;
            Pause.OnUnpause -= HandleUnpause;
        }

        IEnumerator Start()
        {
            subtitleDisplayer.PlaySubtitles(() => (float)videoPlayer.time);

            // A new object is the key for this lock, and the same object is passed to Unlock to
            // lift it.
            object transitionLock = new object();
            LockManager.SetLock(transitionLock, LockManager.LockType.MovementAndInteraction);
            yield return new WaitUntil(() => videoPlayer.isPlaying);
            yield return new WaitForSeconds(waitTimeBeforeFadingIn);
            LockManager.Unlock(transitionLock);
        }

        void HandleVideoEnd(VideoPlayer vp)
        {
            EndScene();
        }

        void HandlePause()
        {
            videoPlayer.Pause();
        }

        void HandleUnpause()
        {
            videoPlayer.Play();
        }
    }
}
