using System;
using System.Linq;
using Host;
using MiniGames.Stitch;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Job M13: the stitching, from its snapshot: passes make stitches, Sue talks, enough stitches and a pull up tighten and advance.</summary>
public class StitchTests
{
    static StitchNeedle Needle => UnityEngine.Object.FindObjectOfType<StitchNeedle>();
    static int Lines => UnityEngine.Object.FindObjectsOfType<LineRenderer>().Length;
    static bool OnScreen(string text) => GameHost.Screen().Any(l => l.EndsWith("SpeechBubbleNormal/Text: " + text));

    /// <summary>Down below the skin, then up through both layers until the needle is out on top again.</summary>
    static void Stitch()
    {
        Hold("VerticalL", -1, 1.5f);
        Assert.Equal(StitchNeedle.State.bottom, Needle.state);
        Rewired.ReInput.Simulate.Hold("VerticalL", 1, 600);
        Assert.True(Engine.RunUntil(() => Needle.state == StitchNeedle.State.top, 5));
        Rewired.ReInput.Simulate.Hold("VerticalL", 0, 1);
        Engine.RunFrames(2);
    }

    [Fact]
    public void PassesMakeStitchesAndEnoughOfThemTightenAndAdvance()
    {
        using var game = new TestGame();
        game.Boot("Stitching");
        Stitch();
        Assert.Equal(2, Lines);
        Assert.True(Engine.RunUntil(() => OnScreen("Ouch! That's one."), 2));
        // Not enough stitches yet: up past the tighten height is only a move.
        Hold("VerticalL", 1, 1);
        Assert.True(Needle.transform.position.y > Needle.tightenHeight);
        Assert.Equal(StitchNeedle.State.top, Needle.state);

        Hold("VerticalL", -1, 0.5f);
        Stitch();
        Assert.Equal(4, Lines);
        Assert.True(Engine.RunUntil(() => OnScreen("Keep going, I can take it."), 2));
        Stitch();
        Assert.Equal(6, Lines);
        Assert.True(Engine.RunUntil(() => OnScreen("That will hold. Now pull the thread tight!"), 2));

        Hold("VerticalL", 1, 1);
        Assert.Equal(StitchNeedle.State.tighten, Needle.state);
        Assert.Contains("stitch_pull_wire", AkSoundEngine.posted);
        Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "AfterStitching" && !SnapshotManager.isWorking, 10));
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Stitching").isLoaded);
    }
}
