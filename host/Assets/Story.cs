using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>The snapshot timeline: one snapshot per story moment a job starts from (its scenes, location, player character, start node).</summary>
    public static class Story
    {
        static Snapshot Snap(string name, System.Action<Snapshot> setup = null)
            => Asset<Snapshot>(name, s =>
            {
                s.transitionAudioEvents = new TransitionAudioEvents
                {
                    onStartEvents = new SnapshotStartEvent[0],
                    onPostFadeStartEvents = new SnapshotStartEvent[0],
                    locationTransitionEvents = new LocationTransitionEvent[0],
                };
                s.textAssets = new YarnProgram[0];
                s.soundbanksToLoad = new SoundBankLoad[0];
                setup?.Invoke(s);
            });

        static SnapshotChapter Chapter(string name, params Snapshot[] snapshots)
            => Asset<SnapshotChapter>(name, c =>
            {
                c.snapshots = snapshots;
                c.textAssets = new YarnProgram[0];
                c.baseScenes = new string[0];
                c.currentSnapshotIndex = 0;
            });

        public static SnapshotChapter[] Chapters()
        {
            return new[]
            {
                Chapter("Chapter 1",
                    Snap("Prologue", s => s.startDialogueNode = "")),
            };
        }

        public static SnapshotChapter FreeroamChapter()
        {
            return Chapter("Freeroam", Snap("Freeroam"));
        }
    }
}
