using System.Linq;
using Host;
using MiniGames.Fishing;
using UnityEngine;
using Xunit;

/// <summary>Job M9: fishing, and the rules it rests on (one catch on the hook at a time, fish slip off, four beers win).</summary>
public class FishingTests
{
    static FishingHook Hook => FishingHook.instance;
    static FishingHookable Hooked => Object.FindObjectsOfType<FishingHookable>().FirstOrDefault(h => h.isHooked);
    static FishingHookable Find(string name) => GameObject.Find(name).GetComponent<FishingHookable>();
    static int Count(string audioEvent) => AkSoundEngine.posted.Count(e => e == audioEvent);
    static bool Says(string line) => GameHost.Screen().Any(l => l.EndsWith("SpeechBubbleNormal/Text: " + line));

    /// <summary>Boots into the game at the time the host's example commands start from (8.5 s).</summary>
    static void Start(TestGame game)
    {
        game.Boot("Fishing");
        Assert.True(Engine.RunUntil(() => Time.time >= 8.5f, 15));
    }

    /// <summary>
    /// Holds A for the seconds, as the host's `hold A S` does (from ready that charges, and letting go throws), or
    /// until the condition holds, and lets go.
    /// </summary>
    static void HoldA(float seconds, System.Func<bool> until = null)
    {
        int frames = Mathf.RoundToInt(seconds * 60);
        for (int i = 0; i < frames && (until == null || !until()); i++)
        {
            Rewired.ReInput.Simulate.Hold("A", 1, 1);
            Engine.RunFrames(1);
        }
        Engine.RunFrames(1);
        Assert.True(until == null || until());
    }

    /// <summary>Throws with the charge, lets the hook sink 2.5 s and checks what it holds.</summary>
    static FishingHookable ThrowAndSink(float charge, string hooks)
    {
        HoldA(charge);
        Engine.RunSeconds(2.5f);
        Assert.Equal(FishingHook.State.reel, Hook.state);
        Assert.Equal(hooks, Hooked?.name);
        return Hooked;
    }

    [Fact]
    public void FourBeersReeledInWinAndThreeSecondsLaterTheSnapshotAdvances()
    {
        using var game = new TestGame();
        Start(game);
        var rope = Object.FindObjectOfType<FishingRope>().GetComponent<LineRenderer>();
        string[] lines = { "One beer!", "Two beers!", "Three! One to go.", "Four beers! That's enough for everyone." };
        float[] charges = { 0.45f, 0.55f, 0.65f, 0.75f };
        for (int i = 0; i < 4; i++)
        {
            var beer = ThrowAndSink(charges[i], "Beer" + (i + 1));
            Assert.True(Hook.isWater);
            Assert.Same(Hook._rigidbody, beer.GetComponent<HingeJoint2D>().connectedBody);
            HoldA(1);
            // Reeling: the line runs from the rod to the hook and the beer hangs on at the hook.
            Assert.Equal(FishingHook.State.reelAfterHitWater, Hook.state);
            Assert.Equal((Vector2)Hook.reelAnchor.position, (Vector2)rope.GetPosition(11));
            Assert.True(((Vector2)(beer.transform.position - Hook.transform.position)).magnitude < 0.6f);
            HoldA(4, () => Count("fishingGame_catch_beer") == i + 1);
            Assert.True(Says(lines[i]));
            Assert.Equal(FishingHook.State.ready, Hook.state);
            Engine.RunFrames(1);
            Assert.True(beer == null);
        }
        Engine.RunSeconds(2.8f);
        Assert.Equal("Fishing", SnapshotManager.instance.currentSnapshot.name);
        Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "AfterFishing" && !SnapshotManager.isWorking, 5));
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Fishing").isLoaded);
        Assert.Equal(1, Count("fishingGame_stopAll"));
    }

    [Fact]
    public void TheHookHoldsOneCatchAtATimeAndOnlyThatOneIsCaught()
    {
        using var game = new TestGame();
        Start(game);
        var beer2 = ThrowAndSink(0.58f, "Beer2");
        // Reeled in, the hook runs into Beer1 on its way: Beer2 slips off, its hook collider off.
        HoldA(4, () => Hooked?.name == "Beer1");
        Assert.False(beer2.isHooked);
        Assert.False(beer2.hookCollider.enabled);
        Assert.False(beer2.GetComponent<HingeJoint2D>().enabled);
        HoldA(4, () => Hook.state == FishingHook.State.ready);
        Engine.RunFrames(1);
        Assert.True(GameObject.Find("Beer1") == null);
        Assert.True(beer2 != null && beer2.hookCollider.enabled);
        Assert.Equal(1, Count("fishingGame_catch_beer"));
        Assert.True(Says("One beer!"));

        // A weak throw: the crab jumps at the sinking hook and is hooked; reeled in, its own node plays.
        ThrowAndSink(0.25f, "Crab1");
        Assert.True(Count("fishingGame_crabScuttle") > 0);
        HoldA(6, () => Hook.state == FishingHook.State.ready);
        Assert.True(Says("Ouch! A crab jumped on my hook."));
    }

    [Fact]
    public void TheBeerRopesEndStaysOnTheRopeWhenTheLastBeerIsReeledAway()
    {
        using var game = new TestGame();
        Start(game);
        var rope = Object.FindObjectOfType<FishingBeerRope>().GetComponent<LineRenderer>();
        // Points 7 and 8 start 0.6 apart; the last segment is held to that length as Beer4 pulls point 7 away.
        float longest = 0;
        ThrowAndSink(0.75f, "Beer4");
        HoldA(4, () =>
        {
            longest = Mathf.Max(longest, (rope.GetPosition(8) - rope.GetPosition(7)).magnitude);
            return Count("fishingGame_catch_beer") == 1;
        });
        Assert.True(longest < 0.61f, "last segment stretched to " + longest);
    }

    [Fact]
    public void AnIdleHookedFishSlipsOffAfterItsFourthPull()
    {
        using var game = new TestGame();
        Start(game);
        var fish = ThrowAndSink(0.95f, "Fish1");
        // Only a hooked fish pulls; it comes off at its fourth pull in a row without reeling, and stays unhookable.
        Assert.True(Engine.RunUntil(() => !fish.isHooked, 5));
        Assert.Equal(fish.GetComponent<FishingFish>().reelPullsToFallOff, Count("fishingGame_fishPull"));
        Assert.False(fish.hookCollider.enabled);
        Assert.Equal(1, Count("fishingGame_unhook_fish"));
    }
}
