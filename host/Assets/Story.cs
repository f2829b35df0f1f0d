using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>Marks a static method that gives snapshots of a chapter; parts are ordered by their order number.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class StoryPartAttribute : Attribute
    {
        public readonly string chapter;
        public readonly int order;
        public StoryPartAttribute(string chapter, int order) { this.chapter = chapter; this.order = order; }
    }

    /// <summary>The snapshot timeline: one snapshot per story moment a job starts from (its scenes, location, player character, start node).</summary>
    public static class Story
    {
        public static Snapshot Snap(string name, Action<Snapshot> setup = null)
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

        static SnapshotChapter Chapter(string name, Snapshot[] snapshots)
            => Asset<SnapshotChapter>(name, c =>
            {
                c.snapshots = snapshots;
                c.textAssets = new YarnProgram[0];
                c.baseScenes = new string[0];
                c.currentSnapshotIndex = 0;
            });

        /// <summary>The chapters in the order of their first part, each with its parts' snapshots in order.</summary>
        public static SnapshotChapter[] Chapters()
        {
            var parts = typeof(Story).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (method: m, part: m.GetCustomAttribute<StoryPartAttribute>()))
                .Where(p => p.part != null)
                .OrderBy(p => p.part.order)
                .ToList();
            var chapters = new List<SnapshotChapter>();
            foreach (var name in parts.Select(p => p.part.chapter).Distinct())
                chapters.Add(Chapter(name, parts.Where(p => p.part.chapter == name)
                    .SelectMany(p => (Snapshot[])p.method.Invoke(null, null)).ToArray()));
            return chapters.ToArray();
        }

        [StoryPart("Chapter 1", 0)]
        static Snapshot[] Prologue() => new[] { Snap("Prologue") };

        public static SnapshotChapter FreeroamChapter()
        {
            // The free-roam world: the village, to walk and interact in, with no start node.
            return Chapter("Freeroam", new[] { Snap("Freeroam", s =>
            {
                s.explorationScene = "Village";
                s.location = "Village";
                s.playerCharacter = "Frigg";
                s.textAssets = new[] { HostAssets.Programs["Village"] };
            }) });
        }
    }
}
