/*
 * Drives the squirrel-trap mini-game with simulated Rewired input and engine steps, then checks
 * scene objects, posted sound events, screen text and snapshot state. The helpers build on one
 * another. MoveHand steers the on-screen hand frame by frame. Carry calls it twice, once to reach
 * a point and once to drag with A held. SqueezeSeal moves the hand to the seal and presses A. Each
 * test opens its own TestGame and boots straight into the SquirrelTrap snapshot, and the tests
 * that finish the trap share Advanced as their last check.
 */
using System.Linq;
using Host;
using MiniGames.Squirrel;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>Job M5: the squirrel trap, and the rules it rests on (carrying stops time, the tray discards, the cap per type, B, the seal).</summary>
public class SquirrelTests
{
    /// <summary>
    /// The object is found by name on every read, so it always reflects the scene loaded by the
    /// current boot.
    /// </summary>
    static Transform Hand => GameObject.Find("Hand").transform;
    /// <summary>
    /// Makers are named by part type plus "Maker", so "Straight" finds "StraightMaker"; only the
    /// position's x and y are kept.
    /// </summary>
    static Vector2 MakerAt(string type) => GameObject.Find(type + "Maker").transform.position;
    /// <summary>
    /// Counts every posting of the event, so a second squeak or squeeze shows up as 2 rather than
    /// being hidden by a plain Contains.
    /// </summary>
    static int Count(string audioEvent) => AkSoundEngine.posted.Count(e => e == audioEvent);
    /// <summary>
    /// Every mover in the scene, placed or carried; the tray test's Parts[0] is whichever one this
    /// lookup returns first.
    /// </summary>
    static SquirrelObjectMover[] Parts => Object.FindObjectsOfType<SquirrelObjectMover>();

    /// <summary>Pushes the stick towards the point, frame by frame, as a player steers; A held down if asked.</summary>
    static void MoveHand(Vector2 to, bool holdA = false)
    {
        // Stops within 0.1 units of the target or after 900 frames, which bounds the loop if the
        // hand never gets that close; nothing asserts that it arrived.
        for (int i = 0; i < 900 && ((Vector2)Hand.position - to).magnitude > 0.1f; i++)
        {
            // The stick is twice the remaining offset, clamped to length 1, so the hand moves at
            // full tilt when far away and slows near the target: 3 units off gives full tilt, 0.2
            // units off gives 0.4.
            var stick = Vector2.ClampMagnitude((to - (Vector2)Hand.position) * 2, 1);
            // Each hold lasts one frame and is renewed every loop, so input ends the moment the
            // loop does.
            ReInput.Simulate.Hold("HorizontalL", stick.x, 1);
            ReInput.Simulate.Hold("VerticalL", stick.y, 1);
            // A is held only on a drag, so whatever it grabbed stays held for the whole move and
            // is let go once input stops.
            if (holdA) ReInput.Simulate.Hold("A", 1, 1);
            Engine.Step();
        }
    }

    /// <summary>Holds A over the point and carries what it grabs by the offset, then lets go.</summary>
    static void Carry(Vector2 from, Vector2 by)
    {
        // The hand reaches the start without A, so nothing is picked up on the way there.
        MoveHand(from);
        MoveHand(from + by, holdA: true);
        // Two frames with no input let the hand drop the part before the next step.
        Engine.RunFrames(2);
    }

    static void SqueezeSeal()
    {
        MoveHand(GameObject.Find("Seal").transform.position);
        // A single press, not a hold, is what squeezes.
        ReInput.Simulate.Press("A");
        Engine.RunFrames(2);
    }

    /// <summary>
    /// The snapshot name alone could match while a change is still running, so this also waits for
    /// the manager to finish.
    /// </summary>
    static bool Advanced() => SnapshotManager.instance.currentSnapshot.name == "AfterSquirrelTrap" && !SnapshotManager.isWorking;

    [Fact]
    public void ABallLedToTheScaleReadiesTheSealAndSqueezingItAdvances()
    {
        using var game = new TestGame();
        game.Boot("SquirrelTrap");
        // A straight part carried 4 units up from its maker is enough for the balls to reach the
        // target.
        Carry(MakerAt("Straight"), new Vector2(0, 4));
        Assert.Equal(1, SquirrelPlayArea.instance.totalParts);
        Assert.True(Engine.RunUntil(() => Count("sq_game_ball_hits_target") > 0, 10));
        Assert.True(Engine.RunUntil(() => GameHost.Screen().Any(l => l.Contains("The trap is ready!")), 10));
        SqueezeSeal();
        Assert.True(Engine.RunUntil(Advanced, 10));
        // Advancing posts the stop-all event and unloads the mini-game scene.
        Assert.Contains("sq_game_stopAll", AkSoundEngine.posted);
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("SquirrelTrap").isLoaded);
    }

    [Fact]
    public void ASqueezeBeforeTheTrapIsReadyOnlyPokesAndSixPartsReadyIt()
    {
        using var game = new TestGame();
        game.Boot("SquirrelTrap");
        // The trap is not yet ready, so the squeeze posts its sound once but leaves sealSquozed
        // false even a second later.
        SqueezeSeal();
        Assert.Equal(1, Count("sq_game_seal_squeeze"));
        Engine.RunSeconds(1);
        Assert.False(Object.FindObjectOfType<SquirrelTrapGame>().sealSquozed);

        // Out of the balls' way (x > 0 above the tray): three of each of two types.
        foreach (var type in new[] { "Straight", "Launcher" })
            for (int i = 0; i < 3; i++)
                Carry(MakerAt(type), new Vector2(4, 5 + i));
        Assert.Equal(6, SquirrelPlayArea.instance.totalParts);
        Assert.True(Engine.RunUntil(() => GameHost.Screen().Any(l => l.Contains("The trap is ready!")), 3));
        // No ball has hit the target, so readiness here comes from the six parts alone.
        Assert.Equal(0, Count("sq_game_ball_hits_target"));
        SqueezeSeal();
        Assert.True(Engine.RunUntil(Advanced, 10));
    }

    [Fact]
    public void CarryingStopsTimeAndAFullMakerRefillsOnlyWhenAPartIsDroppedInTheTray()
    {
        using var game = new TestGame();
        game.Boot("SquirrelTrap");
        var maker = MakerAt("Straight");
        MoveHand(maker);
        MoveHand(maker + new Vector2(4, 1), holdA: true);
        // Time.time is read while a part is carried. The next carried move leaves it unchanged
        // with the time scale at 0, and two frames after release the scale is back at 1.
        float frozen = Time.time;
        MoveHand(maker + new Vector2(4, 2), holdA: true);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(frozen, Time.time);
        Engine.RunFrames(2);
        Assert.Equal(1f, Time.timeScale);

        // Counting the carry above, these make three straight parts. Then the maker's ghost goes
        // dark, the fourth carry adds nothing, and Parts stays at 3.
        Carry(maker, new Vector2(4, 3));
        Carry(maker, new Vector2(4, 4));
        Engine.RunSeconds(0.5f);
        var ghost = GameObject.Find("StraightMaker").GetComponent<SquirrelPrefabMaker>().ghostSprite;
        Assert.False(ghost.activeSelf);
        Carry(maker, new Vector2(0, 5));
        Assert.Equal(3, Parts.Length);

        // One placed part dropped back in the tray is destroyed, and the maker gives parts again.
        Carry(Parts[0].transform.position, maker - (Vector2)Parts[0].transform.position);
        Assert.Equal(2, Parts.Length);
        Assert.Equal(2, SquirrelPlayArea.instance.totalParts);
        // Once a part is discarded, the maker's ghost returns within a second and the maker hands
        // out parts again.
        Assert.True(Engine.RunUntil(() => ghost.activeSelf, 1));
        Carry(maker, new Vector2(4, 6));
        Assert.Equal(3, SquirrelPlayArea.instance.totalParts);
    }

    [Fact]
    public void TheMillSqueaksOnceWhateverIsPlacedAfterIt()
    {
        using var game = new TestGame();
        game.Boot("SquirrelTrap");
        Carry(MakerAt("Mill"), new Vector2(0, 5));
        Assert.Equal(1, Count("sq_game_squeaky_wheel"));
        Carry(MakerAt("Straight"), new Vector2(4, 8));
        Assert.Equal(2, SquirrelPlayArea.instance.totalParts);
        // Placing another part after the mill does not make it squeak a second time.
        Assert.Equal(1, Count("sq_game_squeaky_wheel"));
    }

    [Fact]
    public void ALauncherUnderTheDropThrowsTheBallsBackUp()
    {
        using var game = new TestGame();
        game.Boot("SquirrelTrap");
        // The launcher is set 4 units left and 2.5 up from its maker, under where the balls fall.
        Carry(MakerAt("Launcher"), new Vector2(-4, 2.5f));
        Assert.True(Engine.RunUntil(() => Count("sq_game_spring_out") > 0, 5));
        Assert.Contains(Object.FindObjectsOfType<SquirrelBall>(), b => b.GetComponent<Rigidbody2D>().velocity.y > 5);
    }

    [Fact]
    public void BClearsEveryBall()
    {
        using var game = new TestGame();
        game.Boot("SquirrelTrap");
        // Waits for at least two balls so that B clearing them all means something.
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<SquirrelBall>().Length >= 2, 5));
        ReInput.Simulate.Press("B");
        Engine.RunFrames(2);
        Assert.Empty(Object.FindObjectsOfType<SquirrelBall>());
        // The producer's count is reset as well as the objects being destroyed.
        Assert.Equal(0, SquirrelBallProducer.instance.ballCount);
    }
}
