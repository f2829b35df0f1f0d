/*
 * Plays the golf mini-game through simulated Rewired stick and A input and judges each result by
 * on-screen text, posted audio events and object state. StageReady waits for a stage's camera and
 * its fully typed first line before any input. Shoot then holds the aim axis a few frames longer
 * than A, so A is released while the stick is still aimed. The four tests cover a full run from
 * the snapshot, a shot cancelled by dropping the stick, a soft shot that leaves the house
 * standing, and the keyboard's need for a fresh Space press.
 */
using System.Linq;
using Cinemachine;
using Host;
using MiniGames.What;
using UnityEngine;
using Xunit;
using static Rewired.ReInput;

/// <summary>Job M11: What the Golf; and the rules of a shot (the stick dropped cancels, a soft hit spares the house, the keyboard's fresh press).</summary>
public class GolfTests
{
    static WhatTheGolf Golf => Object.FindObjectOfType<WhatTheGolf>();
    /// <summary>
    /// Counts exact matches in the posted list, so an event posted twice counts twice and the tests
    /// can assert exact totals.
    /// </summary>
    static int Count(string audioEvent) => AkSoundEngine.posted.Count(e => e == audioEvent);
    /// <summary>
    /// Matches any screen line ending in ": " plus the text, so the speaker's prefix is ignored.
    /// </summary>
    static bool Says(string text) => GameHost.Screen().Any(l => l.EndsWith(": " + text));
    /// <summary>
    /// Is null while the brain has no active virtual camera, so the comparison in StageReady stays
    /// false and the wait goes on.
    /// </summary>
    static string LiveCamera => Camera.main.GetComponent<CinemachineBrain>().ActiveVirtualCamera?.VirtualCameraGameObject.name;

    /// <summary>Waits until the stage's camera is live and its first line is typed out (a shot before shows it whole and no second line).</summary>
    static void StageReady(int stage, string line)
        => Assert.True(Engine.RunUntil(() => LiveCamera == "Stage" + (stage + 1) + "Camera"
            && Object.FindObjectsOfType<TMPro.TMP_Text>().Any(t => t.isActiveAndEnabled && t.text == line && t.maxVisibleCharacters >= line.Length), 20));

    /// <summary>Aims the stick and holds A for the seconds, letting go of A first: the shot.</summary>
    static void Shoot(string axis, float value, float seconds)
    {
        // Truncated to whole frames at 60 per second: 0.6 s gives 36 frames and 0.2 s gives 12.
        int frames = (int)(seconds * 60);
        // The axis outlasts A by five frames, so at A's release on frame `frames` the stick still
        // gives the aim.
        Simulate.Hold(axis, value, frames + 5);
        Simulate.Hold("A", 1, frames);
        // Ten frames past A's release, so the shot and the end of the axis hold are both processed
        // before the next assertion.
        Engine.RunFrames(frames + 10);
    }

    [Fact]
    public void PlayedFromItsSnapshotEachHoleEndsByItsShotCountAndTheLastAdvances()
    {
        using var game = new TestGame();
        game.Boot("Golf");
        StageReady(0, "Aim with the stick, hold A to charge, let go to shoot.");
        Shoot("HorizontalL", 1, 1);
        Assert.True(Engine.RunUntil(() => Says("A hole in one!"), 5));
        // A holed ball has its object switched off.
        Assert.False(Golf.stages[0].golfable.gameObject.activeSelf);

        StageReady(1, "The toaster is broken. Give it a whack.");
        Shoot("HorizontalL", 1, 1);
        var bottle = GameObject.Find("Bottle").GetComponent<WhatBreakable>();
        Assert.True(Engine.RunUntil(() => bottle.destroyedObject.activeSelf && Says("Now the hole, just below."), 3));
        Assert.Equal(1, Count("wtg_toaster"));
        Assert.Equal(1, Count("wtg_explosion"));
        // The stick points down for the second shot, at the hole below the toaster.
        Shoot("VerticalL", -1, 0.6f);
        Assert.True(Engine.RunUntil(() => Says("Two shots. Not bad."), 5));

        StageReady(2, "No ball here. Shoot your way through!");
        var house = GameObject.Find("House").GetComponent<WhatBreakable>();
        Shoot("VerticalL", 1, 1);
        Shoot("HorizontalL", 1, 1);
        Assert.True(Engine.RunUntil(() => house.destroyedObject.activeSelf, 3));
        Shoot("HorizontalL", 1, 1);
        Assert.True(Engine.RunUntil(() => Says("Got there in the end."), 5));
        // Three, the shots taken on this stage, not all six of the run.
        Assert.Equal(3, Golf.player.shotObjects.Count);
        Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "AfterGolf" && !SnapshotManager.isWorking, 15));
        Assert.Contains("wtg_wtg_stop", AkSoundEngine.posted);
    }

    [Fact]
    public void DroppingTheStickWhileChargingCancelsTheShot()
    {
        using var game = new TestGame();
        game.Boot("Golf");
        StageReady(0, "Aim with the stick, hold A to charge, let go to shoot.");
        var ball = Golf.stages[0].golfable.transform.position;
        // The stick is let go after 30 frames while A is held for 60, so the stick drops halfway
        // through the charge.
        Simulate.Hold("HorizontalL", 1, 30);
        Simulate.Hold("A", 1, 60);
        Engine.RunFrames(20);
        // While charging, time runs at 0.2.
        Assert.Equal(0.2f, Time.timeScale);
        Engine.RunFrames(50);
        // By frame 70 A is released and time is back to normal, yet no hit was posted and the ball
        // has not moved.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, Count("wtg_hit"));
        Assert.Equal(0, Golf.player.shotsOnCurrentStage);
        Assert.Equal(ball, Golf.stages[0].golfable.transform.position);
    }

    [Fact]
    public void ASoftShotLeavesTheHouseStanding()
    {
        using var game = new TestGame();
        game.Boot("Golf");
        StageReady(0, "Aim with the stick, hold A to charge, let go to shoot.");
        // Each stage before ends on its first shot, as the debug key F ends it.
        Shoot("HorizontalL", 1, 0.2f);
        // Marks the stage as done without the ball reaching the hole.
        Golf.stages[0].stageCompleted = true;
        StageReady(1, "The toaster is broken. Give it a whack.");
        Shoot("HorizontalL", 1, 0.2f);
        Golf.stages[1].stageCompleted = true;
        StageReady(2, "No ball here. Shoot your way through!");
        var house = GameObject.Find("House").GetComponent<WhatBreakable>();

        Shoot("HorizontalL", 1, 0.4f);
        // Waits for at least two bullet collisions, then two more seconds for any break to show.
        Assert.True(Engine.RunUntil(() => Count("wtg_collision_Bullet") >= 2, 3));
        Engine.RunSeconds(2);
        Assert.True(house.undestroyedObject.activeSelf);
        Assert.False(house.destroyedObject.activeSelf);
    }

    [Fact]
    public void OnTheKeyboardSpaceHeldFromBeforeDoesNotChargeAFreshPressShoots()
    {
        using var game = new TestGame();
        game.Boot("Golf");
        StageReady(0, "Aim with the stick, hold A to charge, let go to shoot.");
        // Space is already down ten frames before the stick moves, so this hold never charges and
        // 80 frames pass with no hit.
        Input.HoldKey(KeyCode.Space, 70);
        Engine.RunFrames(10);
        Input.HoldKey(KeyCode.RightArrow, 50);
        Engine.RunFrames(70);
        Assert.Equal(0, Count("wtg_hit"));

        Input.HoldKey(KeyCode.RightArrow, 60);
        // Pressed in the same frame as the aim, Space is a fresh press: 60 frames of charge and
        // one hit after release.
        Input.HoldKey(KeyCode.Space, 60);
        Engine.RunFrames(62);
        Assert.Equal(1, Count("wtg_hit"));
        Assert.True(Engine.RunUntil(() => Says("A hole in one!"), 5));
    }
}
