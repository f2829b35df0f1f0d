using System;
using System.Linq;
using MiniGames;
using MiniGames.Singing;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs M2, M3, M4: the karaoke, dream and flashback singing games, and the rules they rest on (singing only in
/// singing time, the echo one hypermeasure later, the face falling back, the gunshot only after the tutorial, the
/// dream's Escape skip).
/// </summary>
public class SingingTests
{
    static SingingReactorRepeater Repeater => UnityEngine.Object.FindObjectOfType<SingingReactorRepeater>();
    /// <summary>The expression on the character's mouth (its sprite is named NAME_mouth_EXPRESSION_closed or _open).</summary>
    static string Mouth(string character) => NpcCharacter.GetNpcCharacter(character).face.GetComponent<SpriteRenderer>().sprite.name.Split('_')[2];
    static bool Posted(string audioEvent) => AkSoundEngine.posted.Contains(audioEvent);

    /// <summary>Waits for singing time, presses the button and waits for the singer's voice; returns the time it sang.</summary>
    static float Sing(string button, string voiceEvent)
    {
        Assert.True(Engine.RunUntil(() => Repeater.isSingingTime, 40));
        Rewired.ReInput.Simulate.Press(button);
        Assert.True(Engine.RunUntil(() => Posted(voiceEvent), 1));
        return Time.time;
    }

    static void AssertAdvancesTo(string snapshot, string scene)
    {
        Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == snapshot && !SnapshotManager.isWorking, 150));
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene).isLoaded);
    }

    [Fact]
    public void KaraokeBethSingsEachNoteBackAHypermeasureLaterAndTheEndAdvances()
    {
        using var game = new TestGame();
        game.Boot("KaraokeSinging");
        var prompt = Repeater.switchReactor.gameObject;
        Assert.False(prompt.activeSelf);
        float sung = Sing("Fire3", "goodbye_frigg_normal_3");
        Assert.True(prompt.activeSelf);
        Assert.Equal("FriggSing3", Mouth("Frigg"));

        Assert.True(Engine.RunUntil(() => Posted("goodbye_annie_normal_3"), 12));
        Assert.InRange(Time.time - sung, 7.5f, 8.5f);   // 4 bars of 2 s
        Assert.Equal("FriggSing3", Mouth("Beth"));
        Assert.False(prompt.activeSelf);

        AssertAdvancesTo("AfterKaraoke", "KaraokeSinging");
    }

    [Fact]
    public void DreamRunsItsOwnNodesRaisesOnEndGameThenAdvances()
    {
        using var game = new TestGame();
        string endedIn = null;
        Action onEnd = () => endedIn = SnapshotManager.instance.currentSnapshot.name;
        DreamSingingGameManager.OnEndGame += onEnd;
        try
        {
            game.Boot("DreamSinging");
            Sing("Fire4", "goodbye_frigg_normal_4");
            Assert.Equal("Ecstatic", Mouth("Frigg"));
            Assert.True(Engine.RunUntil(() => Posted("goodbye_annie_normal_4"), 10));
            Assert.Equal("Ecstatic", Mouth("Gelk"));
            Assert.True(Engine.RunUntil(() => Host.GameHost.Screen().Any(l => l.EndsWith(": Where is this music coming from?")), 10));
            AssertAdvancesTo("AfterDreamSinging", "DreamSinging");
            Assert.Equal("DreamSinging", endedIn);
            Assert.False(LockManager.CheckLock(LockManager.LockType.Everything));
        }
        finally { DreamSingingGameManager.OnEndGame -= onEnd; }
    }

    [Fact]
    public void FlashbackStagesItsSingersFromCodeAndAdvances()
    {
        using var game = new TestGame();
        game.Boot("FlashbackSinging");
        var freddie = NpcCharacter.GetNpcCharacter("Freddie");
        var george = NpcCharacter.GetNpcCharacter("George");
        var leeroy = NpcCharacter.GetNpcCharacter("Leeroy");
        Engine.RunSeconds(1);
        Assert.Equal((Vector2)NpcCharacter.GetNpcCharacter("Beth").armL.holdTarget.position, (Vector2)freddie.armR.transform.position);

        Sing("Fire1", "goodbye_beth_normal_1");
        Assert.Equal("angry", Mouth("Beth"));
        Assert.True(Engine.RunUntil(() => Posted("goodbye_annie_normal_1"), 10));
        Assert.Equal("angry", Mouth("Freddie"));
        Sing("Fire2", "goodbye_beth_normal_2");

        // Hypermeasure 4 of the main part: Leeroy walks in to the third spot; Freddie points at George's hand.
        var spotR = UnityEngine.Object.FindObjectOfType<FlashbackSingingGameManager>().spotR;
        Assert.True(Engine.RunUntil(() => spotR.activeSelf, 80));
        var spot = GameObject.Find("Hotspot2").transform.position;
        Assert.True(Engine.RunUntil(() => Vector2.Distance(leeroy.transform.position, spot) < 0.2f, 20));
        Assert.True(Engine.RunUntil(() => (Vector2)freddie.armR.transform.position == (Vector2)george.armL.holdTarget.position, 10));
        AssertAdvancesTo("AfterFlashbackSinging", "FlashbackSinging");
    }

    [Fact]
    public void ButtonsOutsideSingingTimeSingNothingAndTheFaceFallsBackAfterAQuietSpell()
    {
        using var game = new TestGame();
        game.Boot("KaraokeSinging");
        Assert.True(Engine.RunUntil(() => Posted("ms_goodbye"), 5));
        Rewired.ReInput.Simulate.Press("Fire2");
        Engine.RunFrames(3);
        Assert.Equal(0, Repeater.noteCount);
        Assert.DoesNotContain(AkSoundEngine.posted, e => e.StartsWith("goodbye_"));

        Sing("Fire2", "goodbye_frigg_normal_2");
        Assert.Equal("FriggSing2", Mouth("Frigg"));
        Engine.RunSeconds(0.6f);   // singingTime 0.5 s
        Assert.Equal("sad", Mouth("Frigg"));
        Assert.Equal(0, NpcCharacter.GetNpcCharacter("Frigg").dollAnimator.GetInteger("Sing"));
    }

    [Fact]
    public void TheMusicExitIsAGunshotOnlyAfterTheTutorial()
    {
        using var game = new TestGame();
        game.Boot("KaraokeSinging");
        // Segment exits come every 4 bars; those at bars 4 and 8 fall in the tutorial.
        Assert.True(Engine.RunUntil(() => Repeater.barCounter >= 9, 40));
        Assert.False(Repeater.didGunshot);

        Sing("Fire1", "goodbye_frigg_normal_1");
        Assert.True(Engine.RunUntil(() => Repeater.state == SingingReactorRepeater.State.main, 8));
        Assert.False(Repeater.didGunshot);
        Assert.True(Engine.RunUntil(() => Repeater.didGunshot, 4.1f));   // the next exit, two bars on
    }

    [Fact]
    public void EscapeSkipsTheDreamToItsEnd()
    {
        using var game = new TestGame();
        int ended = 0;
        Action onEnd = () => ended++;
        DreamSingingGameManager.OnEndGame += onEnd;
        try
        {
            game.Boot("DreamSinging");
            Engine.RunSeconds(2);
            // Escape is also the keyboard's Start: the pause menu opens, and the skip goes on once it is closed.
            Input.HoldKey(KeyCode.Escape, 1);
            Engine.RunFrames(3);
            Assert.True(Pause.instance.isPaused);
            Assert.Equal(1, ended);
            Rewired.ReInput.Simulate.Press("Start");
            AssertAdvancesTo("AfterDreamSinging", "DreamSinging");
            Assert.Equal(1, ended);
        }
        finally { DreamSingingGameManager.OnEndGame -= onEnd; }
    }
}
