/*
 * Plays the Klumben mini-game: each test resets progress, boots the snapshot, pages through the
 * comic with A and waits for the tool choice. A tool is picked by tilting the stick and used by
 * holding A. Outcomes are read from the Yarn variable $didKillKlumben, screen text, posted audio
 * and the controls' state. The tests cover the axe killing, the boot being banned and then denied,
 * refusing, and letting go early.
 */
using System.Linq;
using Host;
using MiniGames.Kill;
using UnityEngine;
using Xunit;
using static Rewired.ReInput;

/// <summary>Job M6: kill the enemy; and the rules of a held tool (Boot → WrongIdea and ban, Refuse, early release).</summary>
public class KillTests
{
    /// <summary>
    /// Looked up afresh on each access, so it always finds the runner of the current boot.
    /// </summary>
    static KillKlumben Runner => Object.FindObjectOfType<KillKlumben>();
    static KillControls Controls => Runner.controls;
    /// <summary>$didKillKlumben, null while nothing has set it.</summary>
    static bool? DidKill => DialogueElk.instance.dialogueRunner.variableStorage.GetValue("$didKillKlumben") is Yarn.Value v
        && v.type == Yarn.Value.Type.Bool ? v.AsBool : (bool?)null;
    /// <summary>
    /// Any screen line ending in ": " plus the text counts, whoever speaks.
    /// </summary>
    static bool Says(string text) => GameHost.Screen().Any(l => l.EndsWith(": " + text));

    /// <summary>Boots into the snapshot, pages through the three comic pages with A and waits for the tool game.</summary>
    static void StartTheGame(TestGame game)
    {
        // A debug boot keeps the progress in memory (a new process starts without); an earlier test's end saved its own.
        ProgressLoaderSaver.progress = new ProgressLoaderSaver.Progress();
        // Progress is reset first, so the boot starts from an empty state.
        game.Boot("KillKlumben");
        for (int page = 0; page < 3; page++)
        {
            // One A press per comic page, half a second apart.
            Simulate.Press("A");
            Engine.RunSeconds(0.5f);
        }
        // The tool check uses Unity's object-to-bool conversion: false while no tool is set or
        // after it is destroyed.
        Assert.True(Engine.RunUntil(() => Controls.currentTool && Says("How do I get rid of Klumben?"), 5));
        Assert.False(Runner.comic.gameObject.activeSelf);
    }

    static void HoldA(float seconds)
    {
        // Frames truncated at 60 per second, so 4 s is 240 frames; the wait runs 0.1 s longer so
        // the release is processed.
        Simulate.Hold("A", 1f, (int)(seconds * 60));
        Engine.RunSeconds(seconds + 0.1f);
    }

    /// <summary>Waits until the line is typed out, then presses A for the next.</summary>
    static void NextLine()
    {
        // Fails if the continue prompt does not show within 3 s.
        Assert.True(Engine.RunUntil(() => DialogueUIElk.instance.continuePrompt.activeSelf, 3));
        Simulate.Press("A");
        Engine.RunSeconds(0.2f);
    }

    static void Cycle(float stick)
    {
        // An 18-frame tilt, then 0.6 s for the selector to settle. Starting from the axe, +1
        // reaches the boot and -1 reaches Refuse.
        Simulate.Hold("HorizontalL", stick, 18);
        Engine.RunSeconds(0.6f);
    }

    [Fact]
    public void PlayedFromItsSnapshotTheChosenToolKillsAndTheCueAdvances()
    {
        using var game = new TestGame();
        StartTheGame(game);
        Assert.Contains("kill_klumb_preloop_and_loop_freshload", AkSoundEngine.posted);
        Assert.Equal("Axe", Controls.currentTool.type);
        var bubble = SpeechBubbleManager.instance.normalBubble.GetComponent<RectTransform>().anchoredPosition;
        // The speech bubble must sit inside a 1920 by 1080 area.
        Assert.True(bubble.x > 0 && bubble.x < 1920 && bubble.y > 0 && bubble.y < 1080);
        HoldA(4);
        Assert.True(Controls.executing);
        Assert.Contains("kill_klumb_end", AkSoundEngine.posted);
        Assert.True(Engine.RunUntil(() => DidKill == true, 6));

        // Eight seconds later the snapshot has still not moved on; only the audio cue below
        // advances it.
        Engine.RunSeconds(8);
        Assert.Equal("KillKlumben", SnapshotManager.instance.currentSnapshot.name);
        AkSoundEngine.TriggerCue("klumben_end_note");
        Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "AfterKlumben" && Says("Klumben was gone, and the road was free."), 10));
    }

    [Fact]
    public void TheBootStartsWrongIdeaAndIsBannedThenDenied()
    {
        using var game = new TestGame();
        StartTheGame(game);
        Cycle(1);
        var boot = Controls.currentTool;
        Assert.Equal("Boot", boot.type);
        HoldA(4);
        Assert.True(Says("A boot? He would only wake up angry."));
        Assert.True(boot.banned);
        Assert.False(Controls.executing);
        // The banned boot is back at its origin.
        Assert.Equal(boot.toolOrigin[0].position, boot.tool[0].position);

        // Two lines of the boot's reply are continued before the question shows again.
        NextLine();
        NextLine();
        Assert.True(Engine.RunUntil(() => Says("How do I get rid of Klumben?"), 2));
        // A second hold on the banned boot posts the denial and repeats no line.
        HoldA(4);
        Assert.Contains("kill_toolDenied", AkSoundEngine.posted);
        Assert.False(Controls.executing);
        Assert.False(Says("A boot? He would only wake up angry."));
    }

    [Fact]
    public void RefusingEndsTheOtherWayAndKillsNobody()
    {
        using var game = new TestGame();
        StartTheGame(game);
        Cycle(-1);
        Assert.Equal("Refuse", Controls.currentTool.type);
        HoldA(4);
        Assert.True(Controls.toolSelector.refused);
        Assert.Contains("kill_klumb_refuse_end", AkSoundEngine.posted);
        Assert.True(Engine.RunUntil(() => DidKill == false, 6));
    }

    [Fact]
    public void LettingGoEarlyCancelsTheTool()
    {
        using var game = new TestGame();
        StartTheGame(game);
        var axe = Controls.currentTool;
        // Taken as a baseline, so only releases from this hold are counted.
        int released = AkSoundEngine.posted.Count(e => e == "kill_releaseTool");
        HoldA(2);
        Assert.Equal(released + 1, AkSoundEngine.posted.Count(e => e == "kill_releaseTool"));
        Engine.RunSeconds(3);
        Assert.False(Controls.executing);
        // The marker's fill is emptied once the tool is cancelled.
        Assert.Equal(0f, Controls.toolSelector.yngletMarker.fillAmount);
        Assert.Equal(axe.toolOrigin[0].position, axe.tool[0].position);
        // Null means nothing ever set the variable, neither kill nor refuse.
        Assert.Null(DidKill);
    }
}
