/*
 * Checks the snapshot timeline, conditions and save slots on a small story built in memory,
 * without booting the game. Snap and Chapter create snapshot and chapter assets. Story places five
 * snapshots into chapter A, which holds three, and chapter B, which holds two. It adds a timeline
 * holding both chapters and a SnapshotManager whose timeline is set before it wakes. Each test
 * moves the manager with SetProgressPosition(chapter, snapshot) and then queries the timeline, a
 * condition or the save slots.
 */
using UnityEngine;
using Xunit;

/// <summary>The story's rules: the timeline's order and intervals, conditions, save slots, and the lock spellings.</summary>
public class StoryTests
{
    static Snapshot Snap(string name)
    {
        var s = ScriptableObject.CreateInstance<Snapshot>();
        s.name = name;
        return s;
    }

    static SnapshotChapter Chapter(string name, params Snapshot[] snapshots)
    {
        var c = ScriptableObject.CreateInstance<SnapshotChapter>();
        c.name = name;
        c.snapshots = snapshots;
        // A new chapter starts at its first snapshot.
        c.currentSnapshotIndex = 0;
        return c;
    }

    class Story
    {
        public Snapshot s1 = Snap("s1"), s2 = Snap("s2"), s3 = Snap("s3"), s4 = Snap("s4"), s5 = Snap("s5");
        public SnapshotChapter a, b;
        public SnapshotTimeline timeline;
        public SnapshotManager manager;

        public Story()
        {
            a = Chapter("A", s1, s2, s3);
            b = Chapter("B", s4, s5);
            timeline = ScriptableObject.CreateInstance<SnapshotTimeline>();
            timeline.chapters = new[] { a, b };
            // Make sets the timeline while the object is inactive, so the manager already has it
            // when it wakes.
            manager = TestGame.Make<SnapshotManager>("SnapshotManager", m => m.storyTimeline = timeline);
        }
    }

    [Fact]
    public void TimelineStepsThroughChaptersInOrder()
    {
        using var game = new TestGame();
        var story = new Story();
        var timeline = story.timeline;

        Assert.Equal(5, timeline.totalSnapshotCount);
        // Position (1, 1) counts A's three snapshots plus one, giving 4, the zero-based place of
        // s5.
        Assert.Equal(4, timeline.GetSnapshotAbsolutePosition(1, 1));
        // The result is positive when the first snapshot comes later on the timeline and negative
        // when it comes earlier.
        Assert.True(timeline.CompareSnapshots(story.s4, story.s2) > 0);
        Assert.True(timeline.CompareSnapshots(story.s1, story.s3) < 0);

        // Position (0, 2) is s3, the last snapshot of A, so Next crosses into B at s4 and changes
        // the manager's chapter.
        story.manager.SetProgressPosition(0, 2);
        Assert.True(timeline.Next());
        Assert.Same(story.s4, story.manager.currentSnapshot);
        Assert.Same(story.b, story.manager.currentSnapshotChapter);
        Assert.True(timeline.Next());
        // At s5 there is nowhere further to go, so Next returns false and the position stays at
        // s5.
        Assert.False(timeline.Next());
        Assert.Same(story.s5, story.manager.currentSnapshot);
        // Two steps back from s5 cross the chapter boundary to s3.
        Assert.True(timeline.Previous());
        Assert.True(timeline.Previous());
        Assert.Same(story.s3, story.manager.currentSnapshot);
    }

    [Fact]
    public void ConditionsFollowTheTimeline()
    {
        using var game = new TestGame();
        var story = new Story();
        // The interval runs from s2 in A to s4, and the second condition holds from s5 on.
        var interval = new Condition { checkMethod = CheckMethod.timeline, appearChapter = story.a, appearSnapshot = story.s2, lastSnapshotIfAny = story.s4 };
        var from = new Condition { checkMethod = CheckMethod.appearFrom, appearFromSnapshot = story.s5 };

        story.manager.SetProgressPosition(0, 0);
        Assert.False(interval.Check());
        // At s1 the interval is false. Position (1, 0) is s4, where it is true, so its last
        // snapshot is included.
        story.manager.SetProgressPosition(1, 0);
        Assert.True(interval.Check());
        // Checked directly against s5, the interval is false, since s5 lies past its end.
        Assert.False(interval.CheckAgainst(story.s5, story.timeline, story.b));
        Assert.True(from.CheckAgainst(story.s5, story.timeline));

        var both = new SuperCondition { checkOperator = CheckOperator.and, conditions = new[] { interval, from } };
        var either = new SuperCondition { checkOperator = CheckOperator.or, conditions = new[] { interval, from } };
        var neither = new SuperCondition { checkOperator = CheckOperator.or, conditions = new[] { interval, from }, inverselyDependent = true };
        // At s4 the interval holds and the from-condition does not, so the and is false, the or is
        // true and its inverse is false.
        Assert.False(both.Check());
        Assert.True(either.Check());
        Assert.False(neither.Check());

        var dependent = TestGame.Make<SnapshotDependent>("Lantern", d =>
        {
            d.checkMethod = CheckMethod.timeline;
            d.appearChapter = story.a;
            d.appearSnapshot = story.s1;
            d.lastSnapshotIfAny = story.s2;
        });
        // The dependent's window is s1 to s2 and the story is still at s4, so the check
        // deactivates its object.
        dependent.CheckSnapshotAndSet();
        Assert.False(dependent.gameObject.activeSelf);
    }

    [Fact]
    public void SaveSlotsKeepProgressAndVariables()
    {
        using var game = new TestGame();
        var prefs = TestGame.MakePrefsManager();
        prefs.InitializeAndLoad();
        var story = new Story();
        var variables = TestGame.Make<VariableStorageElk>("VariableStorage", v => v.defaultVariables = new VariableStorageElk.DefaultVariable[0]);
        var saver = TestGame.Make<ProgressLoaderSaver>("ProgressLoaderSaver");

        // Slot 1 holds nothing yet, so loading it counts as a new game.
        saver.SetSaveFileAndLoad(1);
        Assert.True(ProgressLoaderSaver.isNewGame);
        story.manager.SetProgressPosition(1, 1);
        variables.SetValue("$metBob", new Yarn.Value(true));
        saver.SetSavePoint();
        // Three seconds of frames let the save point finish before the state is overwritten below.
        Engine.RunSeconds(3);

        story.manager.SetProgressPosition(0, 0);
        variables.Clear();
        // Reloading brings back both the snapshot s5 and the variable that the reset just cleared.
        saver.LoadSaveFileProgress();
        variables.LoadProgress();
        Assert.Same(story.s5, story.manager.currentSnapshot);
        Assert.True(variables.GetValue("$metBob").AsBool);
        // Only the slot that was saved to stops counting as new.
        Assert.False(ProgressLoaderSaver.progresses[1].isNew);
        Assert.True(ProgressLoaderSaver.progresses[0].isNew);

        saver.SetSaveFileAndLoad(0);
        Assert.True(ProgressLoaderSaver.isNewGame);
        // After the clear, reloading shows slot 1 as new again.
        saver.ClearSaveFile(1);
        saver.LoadSaveFileProgress();
        Assert.True(ProgressLoaderSaver.progresses[1].isNew);
    }
}
