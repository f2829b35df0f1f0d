/*
 * Checks comic snapshots by the name of the shown ComicPage object, with "(Clone)" stripped, and
 * by the sound events it posts. Pages turn in two ways: by A/B presses in the A/B comics, and by
 * AkSoundEngine.TriggerCue in the sailing comic. Read waits for a page's narration and confirms it
 * with A. The local Press then runs a full second after the button, so a page turn has finished
 * before anything is asserted.
 */
using System.Linq;
using Host;
using MiniGames.Comics;
using UnityEngine;
using Xunit;
using static Rewired.ReInput;

/// <summary>Job M12: the comics paged with A/B and the sailing comic paged by the music; the NoUI lock and the activatable page.</summary>
public class ComicsTests
{
    static string Page => Object.FindObjectOfType<ComicPage>().name.Replace("(Clone)", "");
    static string Snapshot => SnapshotManager.instance.currentSnapshot.name;
    /// <summary>
    /// List.Contains matches a whole line, so the narration must equal the text exactly, after the
    /// prefix with its two spaces.
    /// </summary>
    static bool Narrates(string text) => GameHost.Screen().Contains("text  NarratorCanvas/NarratorText: " + text);

    /// <summary>Waits for the narration of the page, then confirms it with A.</summary>
    static void Read(string text)
    {
        Assert.True(Engine.RunUntil(() => Narrates(text), 3));
        Simulate.Press("A");
        Engine.RunSeconds(0.2f);
    }

    /// <summary>
    /// Hides nothing of Simulate.Press: it sends the same button, then runs a second so the fade of
    /// a page turn is over.
    /// </summary>
    static void Press(string button)
    {
        Simulate.Press(button);
        Engine.RunSeconds(1);
    }

    [Fact]
    public void ABComicTurnsItsPagesWithTheirSoundNodeAndReactorsThenAdvances()
    {
        using var game = new TestGame();
        game.Boot("JalrivoComic");
        Assert.Equal("jalrivo_comic_page1", Page);
        Assert.Contains("jalrivo_comic_startmusic", AkSoundEngine.posted);
        Read("Jalrivo stepped into the light.");
        // On this comic B turns forward too; the new page posts its own sound event and its cheer.
        Press("B");
        Assert.Equal("jalrivo_comic_page2", Page);
        Assert.Contains("jalrivo_comic_page2", AkSoundEngine.posted);
        Assert.Contains("jalrivo_comic_cheer", AkSoundEngine.posted);
        Read("The crowd went wild.");
        Press("A");
        Assert.Contains("jalrivo_comic_endchord", AkSoundEngine.posted);
        Assert.True(Engine.RunUntil(() => Snapshot == "SailingComic", 5));
    }

    [Fact]
    public void SailingComicTurnsOnTheMusicCuesAndTheEndAdvances()
    {
        using var game = new TestGame();
        game.Boot("SailingComic");
        Assert.True(Engine.RunUntil(() => AkSoundEngine.posted.Contains("sailing_comic_music"), 2));
        // Each music cue names one page, so the cues turn pages 2 to 4 in order with no button.
        foreach (var (cue, page) in new[] { ("page2", "sailing_comic_page2"), ("page3", "sailing_comic_page3"), ("page4", "sailing_comic_page4") })
        {
            AkSoundEngine.TriggerCue(cue);
            Engine.RunSeconds(1);
            Assert.Equal(page, Page);
            Assert.Contains(page, AkSoundEngine.posted);
        }
        // The end cue moves on to AfterComics, whose narration shows there.
        AkSoundEngine.TriggerCue("end");
        Assert.True(Engine.RunUntil(() => Snapshot == "AfterComics" && Narrates("The last page was turned."), 5));
    }

    [Fact]
    public void WhileNoUIIsLockedButtonsTurnNothing()
    {
        using var game = new TestGame();
        game.Boot("SailingComic");
        // The sailing comic holds the NoUI lock from the start; A and B change nothing, but a cue
        // still turns the page.
        Assert.True(LockManager.CheckLock(LockManager.LockType.NoUI));
        Press("A");
        Press("B");
        Assert.Equal("sailing_comic_page1", Page);
        AkSoundEngine.TriggerCue("page2");
        Engine.RunSeconds(1);
        Assert.Equal("sailing_comic_page2", Page);
    }

    [Fact]
    public void APressWhileThePageFadesTurnsNoFurther()
    {
        using var game = new TestGame();
        game.Boot("MrBoComic");
        Read("A storm rolled in over Mr Bo's house.");
        // The first A starts the turn; 0.1 s later the second lands inside the 0.4 s fade, so only
        // one page is turned.
        Simulate.Press("A");
        Engine.RunSeconds(0.1f);
        // Pressed again during the 0.4 s fade to the next page.
        Press("A");
        Assert.Equal("mrbo_comic_page2", Page);
        Assert.True(Narrates("Someone knocked at the door."));
    }

    [Fact]
    public void AnActivatablePagePlaysItsExtraNodeBeforeItTurns()
    {
        using var game = new TestGame();
        game.Boot("MrBoComic");
        Read("A storm rolled in over Mr Bo's house.");
        Press("A");
        Read("Someone knocked at the door.");
        // On the activatable page, A after the narration plays the page's extra node (the door
        // sounds and a new line) instead of turning; the next A turns.
        Press("A");
        Assert.Equal("mrbo_comic_page2", Page);
        Assert.Contains("mrbo_comic_door_creak", AkSoundEngine.posted);
        Assert.Contains("mrbo_comic_door_open", AkSoundEngine.posted);
        Read("Mr Bo opened. Nobody was there.");
        Press("A");
        Assert.Equal("mrbo_comic_page3", Page);
        Assert.Contains("mrbo_comic_candle", AkSoundEngine.posted);
    }
}
