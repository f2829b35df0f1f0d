/*
 * Plays the video snapshot and the frozen-statue snapshot, checking playback, subtitles and pause,
 * and the statue's eyes, lift and walk. The video tests read the player's time and the subtitle
 * text while the engine steps. The statue tests run scripts of host commands through Run.
 * CloseEyes and Lift are two such scripts, and ToTheWalk boots the statue and runs both to reach
 * the walking phase. The tests there then hold the stick and follow the statue's state, the posted
 * part events and the speech text until the snapshot advances.
 */
using System.Linq;
using Host;
using MiniGame.FrozenObvalor;
using UnityEngine;
using UnityEngine.Video;
using Xunit;
using static Rewired.ReInput.Simulate;

/// <summary>
/// Jobs M19 (the video) and M20 (the frozen statue), and the rules they rest on: the video and its subtitles
/// stop with the pause; the statue's eye closes only with the upward stroke; only walking forward counts.
/// </summary>
public class VideoFrozenTests
{
    /// <summary>
    /// Each of these is looked up on every read, so it finds the objects in the currently loaded
    /// scene.
    /// </summary>
    static VideoPlayer Video => Object.FindObjectOfType<VideoPlayer>();
    static FrozenObvalor Statue => Object.FindObjectOfType<FrozenObvalor>();
    static string Subtitle => GameObject.Find("Subtitle").GetComponent<TMPro.TMP_Text>().text;
    static bool Says(string text) => GameHost.Screen().Any(l => l.EndsWith("SpeechBubbleNormal/Text: " + text));

    static void Run(GameHost host, params string[] commands)
    {
        // Commands run one after another in the given order, each finishing before the next
        // starts.
        foreach (var c in commands) host.Execute(c);
    }

    [Fact]
    public void TheVideoUnlocksAfterItsWaitShowsSubtitlesAndItsEndAdvances()
    {
        using var game = new TestGame();
        double unlockedAt = -1;
        // Records the video's time at the moment the unlock message is logged, so the check below
        // can see when control came back.
        Application.LogCallback onLog = (message, trace, type) => { if (message == "Unlocking System.Object") unlockedAt = Video.time; };
        Application.logMessageReceived += onLog;
        try
        {
            game.Boot("Video");
            // The handler is removed in a finally, so it stops logging into this test even if the
            // boot or the wait fails.
            Assert.True(Engine.RunUntil(() => unlockedAt >= 0, 5));
        }
        finally { Application.logMessageReceived -= onLog; }
        // Movement and interaction come free once the video has played its 3 s wait.
        Assert.InRange(unlockedAt, 3, 3.05);
        // By 7.5 seconds into the video this subtitle is on screen.
        Assert.True(Engine.RunUntil(() => Video.time >= 7.5, 10));
        Assert.Equal("The people of Obrorio followed them.", Subtitle);
        Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "FrozenStatue" && !SnapshotManager.isWorking, 20));
        // Reaching the statue snapshot unloads the video's scene.
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("ObrorioVideo").isLoaded);
    }

    [Fact]
    public void PauseStopsTheVideoAndItsSubtitlesAndUnpauseGoesOn()
    {
        using var game = new TestGame();
        game.Boot("Video");
        Assert.True(Engine.RunUntil(() => Video.time >= 6.5, 10));
        Press("Start");
        Engine.RunSeconds(3);
        // Time is read three seconds into the pause. Three more seconds leave it unchanged and the
        // subtitle blank.
        double time = Video.time;
        Assert.True(Video.isPaused);
        Engine.RunSeconds(3);
        Assert.Equal(time, Video.time);
        Assert.Equal("", Subtitle);
        Press("Start");
        Engine.RunFrames(2);
        // After unpausing, a second of play brings back both playback and the subtitle that was
        // showing.
        Engine.RunSeconds(1);
        Assert.True(Video.isPlaying);
        Assert.Equal("The people of Obrorio followed them.", Subtitle);
    }

    /// <summary>The right hand closes the left eye, then the right one (A, then the upward stroke).</summary>
    static readonly string[] CloseEyes =
    {
        "hold VerticalL 1.45", "hold HorizontalL 0.85 -1", "press A", "wait 0.5", "hold VerticalL 0.35", "wait 0.3",
        "hold HorizontalL 1.1 -1", "hold VerticalL 0.3", "press A", "wait 0.5", "hold VerticalL 0.35", "wait 0.5",
    };

    /// <summary>The right hand leaves the head down to the right lift point; the left hand comes up and goes right to the left one.</summary>
    static readonly string[] Lift =
    {
        "hold HorizontalL 0.6", "hold VerticalL 1.1 -1", "wait 1", "hold VerticalL 0.3", "hold HorizontalL 0.65",
    };

    static GameHost ToTheWalk(TestGame game)
    {
        var host = game.Boot("FrozenStatue");
        Run(host, CloseEyes);
        Run(host, Lift);
        // The walk prompt means both scripts closed the eyes and reached the lift points.
        Assert.True(Engine.RunUntil(() => Says("Now walk. Push forward."), 10));
        return host;
    }

    [Fact]
    public void TheStatueIsClosedLiftedWalkedThroughItsPartsAndAdvances()
    {
        using var game = new TestGame();
        ToTheWalk(game);
        Assert.True(Statue.eyeL.wasPoked && Statue.eyeR.wasPoked && Statue.liftPointR.wasActivated && Statue.liftPointL.wasActivated);

        // The value 70 * 60 is 4200 seconds of forward input, far longer than every wait below, so
        // the walk never lets up.
        Hold("VerticalL", 1, 70 * 60);
        // The background's parent is the object that goes off while the later backgrounds show.
        var background = Statue.background.transform.parent.gameObject;
        var backgrounds = Statue.backgroundController.backgrounds;
        Assert.True(Engine.RunUntil(() => Statue.masterShadowToggler.isShadow, 20));
        Assert.True(Statue.rockMasterMasterShadowToggler.isShadow);
        Assert.False(Statue.shadow.enabled);
        Assert.True(Statue.particleController.particleSystems[1].gameObject.activeSelf);
        Assert.True(Engine.RunUntil(() => backgrounds[1].gameObject.activeSelf, 20));
        Assert.False(background.activeSelf);
        Assert.True(Engine.RunUntil(() => backgrounds[2].gameObject.activeSelf, 20));
        Assert.True(Statue.flowers.activeSelf);
        Assert.True(Engine.RunUntil(() => Says("Thank you."), 25));
        // At the end the background and shadow are back, and none of the extra backgrounds stay
        // on.
        Assert.True(background.activeSelf && Statue.shadow.enabled && !Statue.masterShadowToggler.isShadow);
        Assert.DoesNotContain(backgrounds, b => b.gameObject.activeSelf);
        var parts = new[] { "frozen_game_start", "frozen_game_part1", "frozen_game_part2", "frozen_game_part3", "frozen_game_part4", "frozen_game_endgame" };
        // Filtering keeps only the part events in posting order, so equality means each one was
        // posted exactly once, in this order.
        Assert.Equal(parts, AkSoundEngine.posted.Where(parts.Contains));

        // The stick is released before A is pressed to advance.
        Hold("VerticalL", 0, 1);
        Press("A");
        Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "AfterFrozenStatue" && !SnapshotManager.isWorking, 20));
    }

    [Fact]
    public void AnEyeClosesOnlyWithTheUpwardStroke()
    {
        using var game = new TestGame();
        var host = game.Boot("FrozenStatue");
        // Once A is pressed and the arm pokes, a downward stroke leaves the eye open and the arm
        // still poking.
        Run(host, "hold VerticalL 1.45", "hold HorizontalL 0.85 -1", "press A", "wait 1", "hold VerticalL 0.15 -1");
        Assert.Equal(Arm.State.poking, Statue.rightArm.state);
        Assert.False(Statue.eyeL.wasPoked);
        // The upward stroke closes the eye and returns the arm to normal.
        Run(host, "hold VerticalL 0.35");
        Assert.True(Statue.eyeL.wasPoked);
        Assert.Equal(Arm.State.normal, Statue.rightArm.state);
    }

    [Fact]
    public void OnlyWalkingForwardCounts()
    {
        using var game = new TestGame();
        var host = ToTheWalk(game);
        // The inputs here are backward, a light 0.15 push and sideways. None of them adds walking
        // time, and the prompt stays up.
        Run(host, "hold VerticalL 5 -1", "hold VerticalL 5 0.15", "hold HorizontalL 5");
        Assert.Equal(0f, Statue.walkingController.totalTimeWalked);
        Assert.True(Says("Now walk. Push forward."));
        Run(host, "hold VerticalL 3.1");
        // A forward hold moves the speech on to the next line.
        Assert.True(Engine.RunUntil(() => Says("Keep going."), 1));
    }
}
