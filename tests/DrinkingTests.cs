/*
 * Plays the drinking card game from its snapshot with simulated buttons and judges each round by
 * counting the success and failure events posted to the sound engine. StartFirstStage waits for
 * the first stage's music, NextCard waits for the host to reveal a card while the player may
 * answer, and Play presses the button for a card. Stage ends are forced by triggering the
 * stage_end cue by hand, and each test waits for the next stage's music before going on.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using MiniGames.Drinking;
using UnityEngine;
using Xunit;

/// <summary>Job M1: the drinking card game, and the rules of a round (in time, wrong, too slow, the empty card).</summary>
public class DrinkingTests
{
    /// <summary>
    /// Looked up on each access, since these objects exist only once the game's scene is loaded.
    /// </summary>
    static DrinkingGameMaster Master => Object.FindObjectOfType<DrinkingGameMaster>();
    static DrinkingPlayer Player => Object.FindObjectOfType<DrinkingPlayer>();
    /// <summary>
    /// Counts every post of the event, so a repeated success or failure shows up as a higher
    /// number.
    /// </summary>
    static int Count(string audioEvent) => AkSoundEngine.posted.Count(e => e == audioEvent);
    static bool OnScreen(string text) => GameHost.Screen().Any(l => l.EndsWith("Drink/Splash/Text: " + text));

    /// <summary>Boots into the game and waits for the first stage's music.</summary>
    static void StartFirstStage(TestGame game)
    {
        game.Boot("DrinkingGame");
        Assert.True(Engine.RunUntil(() => AkSoundEngine.posted.Contains("drinking_game_a2_bpm_107"), 30));
    }

    /// <summary>Waits until the host shows a card while the player may answer; returns the card's number.</summary>
    static int NextCard()
    {
        Assert.True(Engine.RunUntil(() => Master.revealedCard != null && Player.state == DrinkingPlayer.State.controllable, 30));
        return Master.revealedCardNum;
    }

    static void Play(int card)
    {
        // Card n is answered with Fire(n + 1): card 0 with Fire1, card 3 with Fire4.
        Rewired.ReInput.Simulate.Press("Fire" + (card + 1));
        Engine.RunFrames(2);
    }

    [Fact]
    public void PlayedFromItsSnapshotItSpeedsUpStageByStageAndAdvances()
    {
        using var game = new TestGame();
        StartFirstStage(game);
        // On the keyboard the prompts sit in two rows: Fire4 above the other three.
        Assert.Equal(new Vector3(0, 50, 0), GameObject.Find("Fire4").transform.localPosition);
        var frigg = NpcCharacter.GetNpcCharacter("Frigg");
        Play(NextCard());
        Assert.True(Engine.RunUntil(() => Count("drinking_game_success") == 1, 5));
        Assert.Equal(0, Count("drinking_game_failure"));

        // Frigg's animator speed is sampled at a card in each of the four stages; the list must
        // already be in ascending order and hold four distinct values, so the speed strictly
        // rises.
        var speeds = new List<float> { frigg.dollAnimator.speed };
        foreach (var stage in new[] { "drinking_game_a3_bpm_117", "drinking_game_a4_bpm_127", "drinking_game_endchord" })
        {
            AkSoundEngine.TriggerCue("stage_end");
            Assert.True(Engine.RunUntil(() => AkSoundEngine.posted.Contains(stage), 60));
            NextCard();
            speeds.Add(frigg.dollAnimator.speed);
        }
        Assert.Equal(speeds.OrderBy(s => s), speeds);
        Assert.Equal(4, speeds.Distinct().Count());

        AkSoundEngine.TriggerCue("stage_end");
        // After the last stage the splash shows Cheers!, the game switches to AfterDrinking and
        // its own scene is unloaded.
        Assert.True(Engine.RunUntil(() => OnScreen("Cheers!"), 60));
        Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "AfterDrinking" && !SnapshotManager.isWorking, 30));
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("DrinkingGame").isLoaded);
    }

    [Fact]
    public void AWrongCardBlinksTheHostsCardAndShowsDrink()
    {
        using var game = new TestGame();
        StartFirstStage(game);
        // (card + 1) % 4 is always another card among 0 to 3, e.g. card 3 gives 0.
        Play((NextCard() + 1) % 4);
        Assert.True(Engine.RunUntil(() => Count("drinking_game_failure") == 1, 5));
        var hostCard = Master.revealedCard.gameObject;
        // The host's card is hidden within a second of the failure, as part of its blink.
        Assert.True(Engine.RunUntil(() => !hostCard.activeSelf, 1));
        Assert.True(Engine.RunUntil(() => OnScreen("DRINK!"), 3));
        Assert.Equal(0, Count("drinking_game_success"));
    }

    [Fact]
    public void NoPressIsTooSlowExceptOnTheEmptyCard()
    {
        using var game = new TestGame();
        StartFirstStage(game);
        // Making no press at all fails the round and shows the too-slow splash.
        NextCard();
        Assert.True(Engine.RunUntil(() => Count("drinking_game_failure") == 1, 5));
        Assert.True(Engine.RunUntil(() => OnScreen("Too slow! DRINK!"), 3));

        // The empty card (card 4) comes in the third stage.
        AkSoundEngine.TriggerCue("stage_end");
        Assert.True(Engine.RunUntil(() => AkSoundEngine.posted.Contains("drinking_game_a3_bpm_117"), 60));
        AkSoundEngine.TriggerCue("stage_end");
        Assert.True(Engine.RunUntil(() => AkSoundEngine.posted.Contains("drinking_game_a4_bpm_127"), 60));
        // On the empty card, not pressing is what wins: the first new result must be a success,
        // and no failure is counted.
        Assert.True(Engine.RunUntil(() => Master.revealedCard != null && Master.revealedCardNum == 4, 60));
        int successes = Count("drinking_game_success"), failures = Count("drinking_game_failure");
        Assert.True(Engine.RunUntil(() => Count("drinking_game_success") > successes || Count("drinking_game_failure") > failures, 5));
        Assert.Equal(successes + 1, Count("drinking_game_success"));
    }
}
