/*
 * Comic whose pages turn on music cues instead of button presses. It takes the NoUI lock, so
 * Comic.Update ignores A/B. Once the snapshot manager is idle it starts musicEvent and calls
 * NextPage as Audio.latestCustomCue matches page2Cue, page3Cue, page4Cue and endCue in turn.
 * EndScene releases the lock.
 */
using System.Collections;
using UnityEngine;

namespace MiniGames.Comics.Sailing
{
    public class SailingComic : Comic
    {
        public string musicEvent;
        
        public string page2Cue;
        public string page3Cue;
        public string page4Cue;
        public string endCue;

        protected override IEnumerator Start()
        {
            // Not awaited: the cue watcher runs alongside the base page sequence.
            StartCoroutine(SailingStart());
            yield return base.Start();
        }

        IEnumerator SailingStart()
        {
            LockManager.SetLock(this, LockManager.LockType.NoUI);
            yield return new WaitUntil(() => !SnapshotManager.isWorking);
            Audio.EventCallback(musicEvent);

            yield return new WaitUntil(() => Audio.latestCustomCue == page2Cue);
            // Still goes through the page's Poke, so on an activatable page a cue only plays its
            // extras.
            NextPage();
            
            yield return new WaitUntil(() => Audio.latestCustomCue == page3Cue);
            NextPage();
            
            yield return new WaitUntil(() => Audio.latestCustomCue == page4Cue);
            NextPage();
            
            yield return new WaitUntil(() => Audio.latestCustomCue == endCue);
            NextPage();
        }

        protected override void AfterFadeIn()
        {
        }

        protected override void EndScene()
        {
            LockManager.Unlock(this);
            base.EndScene();
        }
    }
}
