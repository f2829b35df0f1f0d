using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs B7..B11: credits and end title, title and audio scenes, build info, showcase reset, stats.</summary>
public class CreditsTests
{
    static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

    static bool At(string snapshot) => !SnapshotManager.isWorking && SnapshotManager.instance.currentSnapshot.name == snapshot;

    static bool Locked(LockManager.LockType type) => LockManager.CheckLock(type);

    static void OpenCreditsFromMenu()
    {
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(GameObject.Find("Credits"));
        Rewired.ReInput.Simulate.Press("AUI");
        Assert.True(Engine.RunUntil(() => Loaded("Credits") && GameObject.FindObjectOfType<Credits>(), 5));
    }

    // B7: the credits button opens the credits; the dedication shows, the credits scroll up and end, back to the menu.
    [Fact]
    public void CreditsFromTheMenuScrollAndEnd()
    {
        using var game = new TestGame();
        game.Boot();
        OpenCreditsFromMenu();
        var credits = GameObject.FindObjectOfType<Credits>();
        var content = credits.creditsScroller.GetComponent<RectTransform>();
        Assert.True(Locked(LockManager.LockType.esc));
        Assert.True(Engine.RunUntil(() => credits.dedicationToFreddie.activeSelf, 3));
        Assert.True(Engine.RunUntil(() => content.anchoredPosition.y > 500, 10));
        Assert.False(credits.dedicationToFreddie.activeSelf);
        Assert.True(Engine.RunUntil(() => !Loaded("Credits"), 20));
        Assert.True(content == null);
        Assert.True(Loaded("Main Menu"));
        Assert.False(Locked(LockManager.LockType.esc));
    }

    // B7: opened from the menu, B skips the credits.
    [Fact]
    public void CreditsFromTheMenuAreSkippedWithB()
    {
        using var game = new TestGame();
        game.Boot();
        OpenCreditsFromMenu();
        Engine.RunSeconds(2);
        Rewired.ReInput.Simulate.Press("B");
        Assert.True(Engine.RunUntil(() => !Loaded("Credits"), 3));
        Assert.True(Loaded("Main Menu"));
    }

    // B7: at the end of the story the credits can't be skipped; their end reloads into the menu (previousScene is
    // game: the menu is loaded "from the credits", so its music does not start again).
    [Fact]
    public void CreditsInTheGameEndInTheMenu()
    {
        using var game = new TestGame();
        game.Boot("Credits");
        Rewired.ReInput.Simulate.Press("B");
        Engine.RunSeconds(3);
        Assert.True(Loaded("Credits"));
        AkSoundEngine.posted.Clear();
        Assert.True(Engine.RunUntil(() => Loaded("Main Menu") && !StartManager.instance.isReloadingAll, 30));
        Assert.False(Loaded("Credits"));
        Assert.Equal(LoadedFrom.credits, StartManager.instance.currentLoadedFrom);
        Assert.DoesNotContain("menu_music_start", AkSoundEngine.posted);
        Assert.Equal(StartManager.ReloadInto.menu, StartManager.instance.lastLoadInto);
    }

    // B7: the end title shows the cursor, moves the clouds and pops its speech bubbles one after another.
    [Fact]
    public void EndTitleMovesCloudsAndPopsBubbles()
    {
        using var game = new TestGame();
        game.Boot("End Title");
        var bubbles = GameObject.FindObjectsOfType<EndTitleSpeechBubble>().OrderBy(b => b.delay).ToArray();
        var cloud = GameObject.FindObjectOfType<EndTitleClouds>().GetComponent<RectTransform>();
        int Pops() => AkSoundEngine.posted.Count(e => e == "endtitle_bubble_pop");
        Assert.Equal(0, Pops());
        Assert.True(Engine.RunUntil(() => Pops() == 1, 2));
        Engine.RunSeconds(0.6f);
        Assert.Equal(Vector3.one, bubbles[0].transform.localScale);
        Assert.Equal(Vector3.zero, bubbles[1].transform.localScale);
        Assert.True(Engine.RunUntil(() => Pops() == 2, 2));
        Engine.RunSeconds(0.6f);
        Assert.Equal(Vector3.one, bubbles[1].transform.localScale);
        Assert.NotEqual(Vector2.zero, cloud.anchoredPosition);
        Assert.True(Cursor.visible);
        Assert.True(Locked(LockManager.LockType.esc));
    }

    // B8: the start title waits for a button, the chapter title for its time, the audio scene for its voice; each
    // advances to the next snapshot; the subtitles follow the voice's play position.
    [Fact]
    public void TitleAndAudioScenesAdvanceWithSubtitles()
    {
        using var game = new TestGame();
        game.Boot("Start Title");
        Engine.RunSeconds(5);
        Assert.True(At("Start Title"));
        Rewired.ReInput.Simulate.Press("A");
        Assert.True(Engine.RunUntil(() => At("Chapter 1 Title"), 6));
        Assert.Contains("flashback_gangsters_appear", AkSoundEngine.posted);
        Assert.False(Loaded("GDC StartTitle"));
        Assert.True(Engine.RunUntil(() => At("Robin Audio"), 6));
        Assert.True(Engine.RunUntil(() => AkSoundEngine.posted.Contains("startscreen_robin"), 3));

        var subtitle = GameObject.FindObjectOfType<SubtitleDisplayer>().text;
        Engine.RunSeconds(2);
        Assert.Equal("Robin, start screen line 1", subtitle.text);
        Engine.RunSeconds(4.5f);
        Assert.Equal("", subtitle.text);
        Engine.RunSeconds(1);
        Assert.Equal("Robin, start screen line 2", subtitle.text);
        Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name != "Robin Audio" && !Loaded("TemporaryAudioScene"), 20));
    }

    // B9: the version text and the watermark show what the build config says.
    [Fact]
    public void VersionAndWatermarkFollowTheBuildConfig()
    {
        using var game = new TestGame();
        var config = HostAssets.BuildConfig;
        try
        {
            config.BuildFor = "Expo";
            game.Boot();
            Assert.Contains("text  MainMenu/VersionNumber: V1.0 / Build for: Expo", GameHost.Screen());
            Assert.Contains("text  MainMenu/Watermark/Text: This is a pre-alpha version of the game / Version: 1.0 Build for: Expo", GameHost.Screen());
        }
        finally { config.BuildFor = ""; }
    }

    // B9: with the watermark off, the version is not written, and neither the version text nor the watermark is shown.
    [Fact]
    public void NoWatermarkMeansNoBuildInfo()
    {
        using var game = new TestGame();
        var config = HostAssets.BuildConfig;
        try
        {
            config.ShowWatermark = false;
            game.Boot();
            Assert.Contains(GameHost.Screen(), l => l.Contains("NEW GAME"));
            Assert.DoesNotContain(GameHost.Screen(), l => l.Contains("V1.0"));
            Assert.DoesNotContain(GameHost.Screen(), l => l.Contains("MainMenu/VersionNumber") || l.Contains("MainMenu/Watermark"));
        }
        finally { config.ShowWatermark = true; }
    }

    static UnityEngine.UI.Image ShowcaseFade() => GameObject.FindObjectOfType<ShowcaseDemo>().fadeImage;

    // B10: in a showcase build, after the idle time the screen fades to white and the debug snapshot is reloaded.
    [Fact]
    public void ShowcaseFadesToWhiteAndReloadsWhenIdle()
    {
        using var game = new TestGame();
        try
        {
            Environment.SetEnvironmentVariable("GAME_SHOWCASE", "1");
            game.Boot("Prologue");
            Assert.False(ShowcaseFade().gameObject.activeSelf);
            Engine.RunUntil(() => Time.time >= 85, 90);
            Assert.True(ShowcaseFade().gameObject.activeSelf);
            Assert.InRange(ShowcaseFade().color.a, 0.4f, 0.6f);
            Assert.Equal(1f, ShowcaseFade().color.g);
            Assert.True(Engine.RunUntil(() => StartManager.instance.isReloadingAll, 6));
            Engine.RunFrames(1);
            Assert.False(ShowcaseFade().gameObject.activeSelf);
            Assert.True(Engine.RunUntil(() => !StartManager.instance.isReloadingAll && At("Prologue"), 20));
            Assert.Same(HostAssets.PersonalSettings.debugSnapshot, SnapshotManager.instance.currentSnapshot);
        }
        finally { Environment.SetEnvironmentVariable("GAME_SHOWCASE", null); }
    }

    // B10: walking left or down is input too: it keeps the showcase from fading.
    [Fact]
    public void ShowcaseCountsWalkingLeftAsInput()
    {
        using var game = new TestGame();
        try
        {
            Environment.SetEnvironmentVariable("GAME_SHOWCASE", "1");
            game.Boot("Prologue");
            Engine.RunUntil(() => Time.time >= 40, 40);
            Rewired.ReInput.Simulate.Hold("HorizontalL", -1f, 60 * 50);
            Engine.RunSeconds(50);
            Assert.False(ShowcaseFade().gameObject.activeSelf);
            Assert.False(StartManager.instance.isReloadingAll);
        }
        finally { Environment.SetEnvironmentVariable("GAME_SHOWCASE", null); }
    }

    // B11: the booted game's StatsManager (placeholder interface) takes the progress from ElkStatsReporter when the
    // story moves on.
    [Fact]
    public void ProgressUpdatesTheStats()
    {
        using var game = new TestGame();
        var updates = new List<string>();
        Action<Stat> record = s => updates.Add(s.id + "=" + s.value);
        StatsManager.onStatUpdated += record;
        try
        {
            game.Boot("Start Title");
            Rewired.ReInput.Simulate.Press("A");
            Assert.True(Engine.RunUntil(() => At("Chapter 1 Title"), 6));
            int expected = Mathf.RoundToInt(SaveFileText.GetPercentageProgress(ProgressLoaderSaver.currentSaveFile));
            Assert.True(expected > 0);
            Assert.Equal(new[] { "progress=" + expected }, updates);
            Assert.Equal(expected, StatsManager.instance.GetStatCopy(HostAssets.ProgressStat).value);
        }
        finally { StatsManager.onStatUpdated -= record; }
    }

    /// <summary>A character with a foot system, as a character prefab holds them (its own behaviours off).</summary>
    static FootSystem Walker(string name, bool player)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<ObjectLocation>();
        go.AddComponent<HumanDialogueAgent>().enabled = false;
        var character = go.AddComponent<NpcCharacter>();
        character.playerControllable = player;
        character.enabled = false;
        var feet = new GameObject("Feet");
        feet.transform.SetParent(go.transform, false);
        var footSystem = feet.AddComponent<FootSystem>();
        footSystem.enabled = false;
        footSystem.particleSys = feet.AddComponent<ParticleSystem>();
        footSystem.footL = footSystem.footR = feet.transform;
        go.SetActive(true);
        return footSystem;
    }

    // B11: only the player's footsteps count as steps.
    [Fact]
    public void OnlyThePlayersStepsCount()
    {
        using var game = new TestGame();
        game.Boot("Start Title");
        var player = Walker("Player", true);
        var npc = Walker("Npc", false);
        player.StepL();
        player.StepR();
        npc.StepL();
        Assert.Equal(2, StatsManager.instance.GetStatCopy(HostAssets.StepsStat).value);
        Assert.Contains("footstep_npc", AkSoundEngine.posted);
    }
}
