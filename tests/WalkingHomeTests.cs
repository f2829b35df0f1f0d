/*
 * Tests that boot the walking-home and judgement scenes through TestGame, drive simulated pad and
 * keyboard input, and check the map toggle, the secret four-button combo, mission completion,
 * drunk input and character blackening. Most walking-home tests start from BootWalkingHome, which
 * presses A through the start dialogue so that the map is open and enabled. The static properties
 * read live state from singletons and PlayerPrefs on every access, so they always reflect the
 * scene as it is now. Tests that attach handlers to static events detach them afterwards.
 */
using System;
using System.Linq;
using Host;
using MiniGames.WalkingHome;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Jobs M14 (walking home: map and secret combo) and M10 (judgement), and the rules they rest on.</summary>
public class WalkingHomeTests
{
    static NpcCharacter Player => PlayerCharacterManager.instance.currentPlayerCharacter;
    static WalkingHomeGame Game => UnityEngine.Object.FindObjectOfType<WalkingHomeGame>();
    static bool MapShown => Game.mapImage.gameObject.activeSelf;
    /// <summary>
    /// The -1 default makes an unset key read as not found, since only a stored 1 counts.
    /// </summary>
    static bool PukeFound => PlayerPrefsManager.GetInt("Find_PukeButton", -1) == 1;

    /// <summary>Boots the walk home and reads through its start node, which leaves the map open and enabled.</summary>
    static GameHost BootWalkingHome(TestGame game)
    {
        var host = game.Boot("WalkingHome");
        // The ten-press cap makes a dialogue that never ends fail the assert below instead of
        // looping forever.
        for (int i = 0; i < 10 && DialogueElk.instance.dialogueRunner.isDialogueRunning; i++)
        {
            Press("A");
            Engine.RunSeconds(0.5f);
        }
        Assert.False(DialogueElk.instance.dialogueRunner.isDialogueRunning);
        return host;
    }

    [Fact]
    public void M14_YTogglesTheMapAndTheSecretComboPukes()
    {
        using var game = new TestGame();
        var host = BootWalkingHome(game);
        Assert.True(MapShown);
        // Input is already drunk once the walk has booted.
        Assert.NotEqual(0f, InputModifier.drunknessAmount);

        // The map is open after boot, so this first Y closes it and shows the MapButtonY prompt,
        // and the second Y reopens it and posts the look-map sound.
        Press("Y");
        Engine.RunSeconds(0.5f);
        Assert.False(MapShown);
        Assert.Contains(GameHost.Screen(), l => l.EndsWith("MapButtonY"));
        Press("Y");
        Assert.True(MapShown);
        Assert.Equal("walking_home_look_map", AkSoundEngine.posted.Last());
        Press("B");

        // Y (Fire4 on the pad) opens the map, A (Fire1) closes it again, then Fire3 joins Fire1, Fire2 and Fire4.
        host.Execute("hold Fire4+Fire1+Fire2+Fire3 0.1");
        Assert.True(PukeFound);
        Assert.Contains(GameHost.Screen(), l => l.EndsWith("Find_PukeButton Completed"));
        Assert.Equal("PukeR", Player.dollAnimator.currentState);
        // Pukeing locks the player, and the lock is gone again within two seconds.
        Assert.True(LockManager.CheckLock(LockManager.LockType.Player));
        Engine.RunSeconds(2);
        Assert.False(LockManager.CheckLock(LockManager.LockType.Player));
    }

    [Fact]
    public void M10_JudgementMakesInputDrunkAndBlackensTheListedCharacters()
    {
        using var game = new TestGame();
        game.Boot("Judgement");
        // Judgement sets drunkness to 130 and blackens George and Leeroy, while Beth's body sprite
        // must appear without the black suffix.
        Assert.Equal(130f, InputModifier.drunknessAmount);
        var screen = GameHost.Screen();
        Assert.Contains("sprite George/Doll/Body: George_body_back (black)", screen);
        Assert.Contains("sprite Leeroy/Doll/Body: Leeroy_body_back (black)", screen);
        Assert.Contains("sprite Beth/Doll/Body: Beth_body_back", screen);
    }

    [Fact]
    public void TheDrunkStickDriftsOffTheLineUntilTheWalkEnds()
    {
        using var game = new TestGame();
        BootWalkingHome(game);
        Press("Y");
        // The stick is held straight left for 60 frames and 61 are run so the hold ends, yet the
        // drunk modifier still pushes the player more than 0.3 off y = 0.
        Rewired.ReInput.Simulate.Hold("HorizontalL", -1, 60);
        Engine.RunFrames(61);
        Assert.True(Math.Abs(Player.transform.position.y) > 0.3f);

        // Once the game object is inactive, the same hold must leave y unchanged to three
        // decimals.
        Game.gameObject.SetActive(false);
        float y = Player.transform.position.y;
        Rewired.ReInput.Simulate.Hold("HorizontalL", -1, 30);
        Engine.RunFrames(31);
        Assert.Equal(y, Player.transform.position.y, 3);
    }

    [Fact]
    public void AnOpenMapBlocksTheCombo()
    {
        using var game = new TestGame();
        BootWalkingHome(game);
        Press("Y");
        // Fire1, Fire2 and Fire4 held on the keyboard (Space, X, C), then the map opened with Y.
        foreach (var key in new[] { KeyCode.Space, KeyCode.X, KeyCode.C }) Input.HoldKey(key, 60);
        Engine.RunFrames(2);
        Press("Y");
        // Z held for two frames completes the keys while the map is open, and the combo must not
        // fire.
        Input.HoldKey(KeyCode.Z, 2);
        Engine.RunFrames(3);
        Assert.True(MapShown);
        Assert.False(PukeFound);

        // The 60-frame holds are still active, so closing the map and pressing Z again now finds
        // the combo.
        Press("Y");
        Input.HoldKey(KeyCode.Z, 2);
        Engine.RunFrames(3);
        Assert.True(PukeFound);
    }

    [Fact]
    public void TheComboCompletesTheMissionOnce()
    {
        using var game = new TestGame();
        var host = BootWalkingHome(game);
        Press("Y");
        int completed = 0, again = 0;
        Action<Mission> onCompleted = m => completed++, onAgain = m => again++;
        MissionManager.onMissionCompleted += onCompleted;
        MissionManager.onMissionAlreadyCompleted += onAgain;
        try
        {
            host.Execute("hold Fire4+Fire1+Fire2+Fire3 0.1");
            // The second combo comes while the puke lock is still active and raises neither event.
            // After the two-second wait a third combo raises only the already-completed event.
            host.Execute("hold Fire4+Fire1+Fire2+Fire3 0.1");
            Assert.Equal((1, 0), (completed, again));
            Engine.RunSeconds(2);
            host.Execute("hold Fire4+Fire1+Fire2+Fire3 0.1");
            Assert.Equal((1, 1), (completed, again));
            Assert.Contains(GameHost.Screen(), l => l.EndsWith("Find_PukeButton Already Completed"));
        }
        finally
        {
            MissionManager.onMissionCompleted -= onCompleted;
            MissionManager.onMissionAlreadyCompleted -= onAgain;
        }
    }

    [Fact]
    public void EnableMapAtTheStartShowsTheButtonAndYOpensTheMap()
    {
        using var game = new TestGame();
        // A start node that enables the map without opening it first.
        var snapshot = HostAssets.FindSnapshot("WalkingHome");
        // A null start node boots with no dialogue. The finally block restores the shared snapshot
        // so that later boots get their normal start.
        snapshot.startDialogueNode = null;
        try { game.Boot("WalkingHome"); }
        finally { snapshot.startDialogueNode = "WalkingHome"; }
        Assert.False(MapShown);
        // After one frame EnableMap shows the Y prompt without opening the map.
        Game.EnableMap();
        Engine.RunFrames(1);
        Assert.Contains(GameHost.Screen(), l => l.EndsWith("MapButtonY"));
        Press("Y");
        Assert.True(MapShown);
    }

    [Fact]
    public void TheDoorsDisableMapLeavesYDead()
    {
        using var game = new TestGame();
        BootWalkingHome(game);
        // The door dialogue closes the map and disables it, so after A ends that dialogue, Y
        // neither opens the map nor brings back its prompt.
        DialogueElk.instance.dialogueRunner.StartDialogue("CottageDoor_s");
        Engine.RunSeconds(1);
        Assert.False(MapShown);
        Press("A");
        Engine.RunSeconds(1);
        Press("Y");
        Engine.RunSeconds(0.5f);
        Assert.False(MapShown);
        Assert.DoesNotContain(GameHost.Screen(), l => l.EndsWith("MapButtonY"));
    }

    [Fact]
    public void TheJudgementEndsSoberWhenItsCharactersLeaveFirst()
    {
        using var game = new TestGame();
        game.Boot("Judgement");
        string errors = "";
        // Only exceptions are collected while the scene unloads. The test passes when there are
        // none and drunkness has gone back to zero.
        Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Exception) errors += message; };
        Application.logMessageReceived += onLog;
        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("Judgement");
        Engine.RunSeconds(1);
        Application.logMessageReceived -= onLog;
        Assert.Equal("", errors);
        Assert.Equal(0f, InputModifier.drunknessAmount);
    }
}
