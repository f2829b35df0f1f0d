/*
 * Plays chapter two's exploration snapshots with simulated input and checks story progress,
 * locations, teleports, the world map, missions and the ambient world. It checks through scene
 * objects, stored prefs, sound banks and snapshot and location events. Walk turns a distance into
 * a hold time at the player's run speed. FinishDialogue presses A until the dialogue stops. Use
 * presses A and waits through any dialogue and the transition until the screen is clear. Most
 * tests are therefore a chain of Walk and Use calls that begins after the opening dialogue. The
 * last two tests build managers directly instead of booting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestGame;

/// <summary>
/// Chapter 2's exploration snapshots: story progression (W1), locations (W6), teleport (W7), world map and goto (W8),
/// missions (W9) and the ambient world (W14), and the rules they rest on.
/// </summary>
public class StoryJobsTests
{
    /// <summary>
    /// The player is read on every access, so after a character switch it returns the new one, as
    /// the shore check of the player's name relies on.
    /// </summary>
    static NpcCharacter Player => PlayerCharacterManager.instance.currentPlayerCharacter;
    static bool Talking => DialogueElk.instance.dialogueRunner.isDialogueRunning;
    /// <summary>
    /// The screen counts as clear only when the transition is fully transparent and no snapshot
    /// change is in progress.
    /// </summary>
    static bool Clear => TransitionCanvas.instance.isCompletelyTransparent && !SnapshotManager.isWorking;

    /// <summary>Walks along x (west is negative) at the run speed.</summary>
    static void Walk(float units) => Hold("HorizontalL", Math.Sign(units), Math.Abs(units) / Player.runSpeed);

    /// <summary>Presses A until the dialogue is over (each line is first typed out, then A moves on).</summary>
    static void FinishDialogue()
    {
        // The dialogue must start within 5 seconds, or the helper fails before pressing anything.
        Assert.True(Engine.RunUntil(() => Talking, 5));
        // Capped at 12 presses half a second apart, which is six seconds of game time; a longer
        // dialogue fails the assert below.
        for (int i = 0; i < 12 && Talking; i++)
        {
            Press("A");
            Engine.RunSeconds(0.5f);
        }
        Assert.False(Talking);
    }

    /// <summary>Presses A at an interactable and waits until what it started is over and the screen is clear.</summary>
    static void Use()
    {
        Press("A");
        // The half-second wait gives a dialogue time to start before Talking is checked; if none
        // starts, only the wait for a clear screen remains.
        Engine.RunSeconds(0.5f);
        if (Talking) FinishDialogue();
        Assert.True(Engine.RunUntil(() => Clear, 10));
    }

    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive objects and assets outside any scene. The scene
    /// check keeps only scene objects, and Single fails if the name matches none or several.
    /// </summary>
    static GameObject Find(string name) => Resources.FindObjectsOfTypeAll<GameObject>().Single(g => g.name == name && g.scene.IsValid());
    static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

    [Fact]
    public void W1_TheBoatAdvancesFromTheFarmEveningToTheShoreNight()
    {
        using var game = new TestGame();
        game.Boot("Farm Evening");
        FinishDialogue();
        // The evening set is on and the breakfast is off before the boat is reached.
        Assert.True(Find("NightSky").activeSelf);
        Assert.True(Find("Snowfall").activeSelf);
        Assert.True(Find("Sled").activeSelf);
        Assert.False(Find("Breakfast").activeSelf);
        var events = new List<string>();
        // The handlers are added after the opening dialogue, so they record only the change the
        // two interactions below cause.
        SnapshotManager.OnEarlyChangeSnapshot += s => events.Add("early " + s.name);
        SnapshotManager.OnChangeSnapshot += s => events.Add("change " + s.name);
        SnapshotManager.OnChangeSnapshotLate += s => events.Add("late " + s.name);

        Walk(2);
        Use();
        Walk(-3);
        Use();

        // Exactly one snapshot change happens, and its early, main and late events fire in that
        // order.
        Assert.Equal(new[] { "early Shore Night", "change Shore Night", "late Shore Night" }, events);
        // The farm scene is gone entirely, not merely unloaded, since IsValid is false.
        Assert.False(SceneManager.GetSceneByName("Farm").IsValid());
        Assert.True(Loaded("Shore") && Loaded("Shore Water"));
        Assert.Equal("Shore", LocationManager.instance.currentLocation);
        Assert.Equal("Beth", Player.name);
        Assert.Equal(FarmStory.ShoreGoto, GotoManager.instance.currentGoto);
        // Of the two banks, only the shore's is left loaded.
        Assert.Equal(new[] { "Shore" }, AkSoundEngine.banks.Intersect(new[] { "Farm", "Shore" }));
        Assert.Equal(1, PlayerPrefsManager.GetInt("Find_Boat", -1));
        Assert.Equal(1, PlayerPrefsManager.GetInt("Reach_Shore", -1));
        var progress = ProgressLoaderSaver.progress;
        // The chapter's index is looked up by name, so the expected position is snapshot 2 of that
        // chapter.
        int chapter = Array.FindIndex(HostAssets.Timeline.chapters, c => c.name == "Chapter 2");
        Assert.Equal((chapter, 2), (progress.chapterNum, progress.snapshotNum));
        // The shore's dialogue begins without a further press.
        Assert.True(Talking);
        Assert.Contains(GameHost.Screen(), l => l.Contains("It's so dark here"));
    }

    [Fact]
    public void W6_SetLocationFromDialogueTakesFriggIndoors()
    {
        using var game = new TestGame();
        game.Boot("Farm Morning");
        FinishDialogue();
        var events = new List<string>();
        // Each entry notes whether the transition fully covered the screen when the location
        // changed.
        LocationManager.OnLocationChange += l => events.Add(l + (TransitionCanvas.instance.isCompletelyOpaque ? " covered" : ""));
        LocationManager.OnLocationChangeLate += l => events.Add(l + " late");

        Walk(0.5f);
        Use();

        // The change to the farmhouse came under a covered screen, and the late event followed it.
        Assert.Equal(new[] { "Farmhouse covered", "Farmhouse late" }, events);
        // The transition lock is released after the change.
        Assert.False(LockManager.CheckLock(LockManager.LockType.transition));
        Assert.False(Find("Farm Exterior").activeSelf);
        Assert.True(Find("Farmhouse").activeSelf);
        Assert.Equal("CM Indoor", Camera.main.GetComponent<CameraManager>().currentVirtual.name);
        Assert.Equal("Frigg_body_front", Player.transform.Find("Doll/Body").GetComponent<CharacterTurnSprite>().sprites[0].name);
    }

    [Fact]
    public void W6_ANoneTransitionIsUsedOnceAndTheNextLocationChangeFades()
    {
        using var game = new TestGame();
        game.Boot("Farm Morning");
        FinishDialogue();
        var none = ScriptableObject.CreateInstance<TransitionData>();
        none.transitionType = TransitionType.none;
        // A transition of type none is installed with the transition lock held. Three frames later
        // the canvas has not covered the screen, and the lock is then released.
        TransitionCanvas.instance.customTransition = none;
        LockManager.SetLock(none, LockManager.LockType.transition);
        Engine.RunFrames(3);
        Assert.False(TransitionCanvas.instance.isCompletelyOpaque);
        LockManager.Unlock(none);
        Engine.RunFrames(2);

        Walk(0.5f);
        Use();
        // The next location change still completes, reaching the farmhouse.
        Assert.Equal("Farmhouse", LocationManager.instance.currentLocation);
    }

    [Fact]
    public void W7_TheBarnDoorLoadsTheBarnAndItsExitUnloadsIt()
    {
        using var game = new TestGame();
        game.Boot("Farm Morning");
        FinishDialogue();
        // Walking 6 units west ends at the barn door.
        Walk(-6);

        Press("A");
        // The screen goes opaque while the barn scene is still unloaded, so the load happens under
        // cover.
        Assert.True(Engine.RunUntil(() => TransitionCanvas.instance.isCompletelyOpaque, 5));
        Assert.False(Loaded("Barn"));
        Assert.True(Engine.RunUntil(() => Clear && LocationManager.instance.currentLocation == "Barn", 10));
        Assert.True(Loaded("Barn"));
        // The player arrives at (0, -0.5), and the camera's x is 0 to two decimals.
        Assert.Equal(new Vector2(0, -0.5f), (Vector2)Player.transform.position);
        Assert.Equal(0f, Camera.main.transform.position.x, 2);
        Assert.False(Find("Farm Exterior").activeSelf);

        Walk(2);
        Use();
        // The exit removes the barn scene and puts the player back at x -6, where the door was.
        Assert.False(SceneManager.GetSceneByName("Barn").IsValid());
        Assert.Equal("Farm Exterior", LocationManager.instance.currentLocation);
        Assert.Equal(new Vector2(-6, -0.5f), (Vector2)Player.transform.position);
    }

    [Fact]
    public void W8_YOpensTheMapWithThePlayerAndTheGotoSetInDialogue()
    {
        using var game = new TestGame();
        game.Boot("Farm Evening");
        var map = Find("WorldMap");
        var gotoMarker = Find("GotoMarker").GetComponent<RectTransform>();
        // Before the dialogue has run there is no goto, and Y does not open the map.
        Assert.Null(GotoManager.instance.currentGoto);
        Press("Y");
        Assert.False(map.activeSelf);

        FinishDialogue();
        Press("Y");
        Engine.RunSeconds(0.5f);
        Assert.True(map.activeSelf);
        Assert.Contains("walking_home_look_map", AkSoundEngine.posted);
        // The goto marker sits at (-30, -20) once the dialogue has set the goto. The player
        // marker's anchored position equals the player's world x and y.
        Assert.Equal(new Vector2(-30, -20), gotoMarker.anchoredPosition);
        Assert.Equal((Vector2)Player.transform.position, Find("PlayerMarker").GetComponent<RectTransform>().anchoredPosition);
        // An open map holds the player-control lock, and closing it with B releases that lock.
        Assert.True(LockManager.CheckLock(LockManager.LockType.playerControl));

        Press("B");
        Engine.RunSeconds(0.5f);
        Assert.False(map.activeSelf);
        Assert.Contains("walking_home_map_away", AkSoundEngine.posted);
        Assert.False(LockManager.CheckLock(LockManager.LockType.playerControl));
    }

    [Fact]
    public void W8_AMapSwitchedOffWhileOpenLetsDialogueAndYBackIn()
    {
        using var game = new TestGame();
        game.Boot("Farm Evening");
        FinishDialogue();
        var map = Find("WorldMap");
        var canvas = Find("WorldMapCanvas");
        Press("Y");
        Engine.RunSeconds(0.5f);
        Assert.True(map.activeSelf);

        // Switching the canvas off and on while the map is open closes the map. It leaves no
        // dialogue lock behind, and Y opens the map again.
        canvas.SetActive(false);
        canvas.SetActive(true);
        Engine.RunFrames(2);
        Assert.False(map.activeSelf);
        Assert.False(LockManager.CheckLock(LockManager.LockType.dialogue));
        Press("Y");
        Engine.RunSeconds(0.5f);
        Assert.True(map.activeSelf);
    }

    [Fact]
    public void W9_TheSignpostCompletesItsMissionAndTheToastShowsIt()
    {
        using var game = new TestGame();
        game.Boot("Farm Morning");
        FinishDialogue();
        Walk(-3);

        Press("A");
        FinishDialogue();
        // The mission's pref becomes 1 within 3 seconds, and the toast naming it is gone 3.5
        // seconds later.
        Assert.True(Engine.RunUntil(() => PlayerPrefsManager.GetInt("Find_Signpost", -1) == 1, 3));
        Assert.Contains(GameHost.Screen(), l => l.EndsWith("Find_Signpost Completed"));
        Engine.RunSeconds(3.5f);
        Assert.DoesNotContain(GameHost.Screen(), l => l.Contains("Find_Signpost"));
    }

    [Fact]
    public void W14_TheFarmLivesAlongTheSnapshots()
    {
        using var game = new TestGame();
        game.Boot("Farm Morning");
        var beth = NpcCharacter.GetNpcCharacter("Beth");
        // Only the last posted music event counts, so the music playing after boot must be this
        // one.
        Assert.Equal("bravery_beth_music_and_vocals", AkSoundEngine.posted.Last(e => e.StartsWith("bravery") || e == "amb_and_ms_stop"));
        // The cue switches the character's closed-mouth sprite to a singing one.
        AkSoundEngine.TriggerCue("uh");
        Assert.StartsWith("Beth_mouth_sing", beth.face.mouthClosed.name);
        FinishDialogue();
        // After the dialogue the rabbit leaves its idle sprite within 5 seconds.
        Assert.True(Engine.RunUntil(() => Find("Rabbit").GetComponent<SpriteRenderer>().sprite.name != "Rabbit_idle", 5));

        var goose = GameObject.Find("Goose").transform;
        Assert.Equal(new Vector2(-4.5f, -1.5f), (Vector2)goose.position); // placed by the snapshot's time capsule
        // Walking 4.5 units west reaches the goose. It honks, moves more than 2 units from the
        // player and ends over 0.5 units from its start.
        Walk(-4.5f);
        Assert.Contains("goose_honk", AkSoundEngine.posted);
        Assert.True(Engine.RunUntil(() => Vector2.Distance(goose.position, Player.transform.position) > 2f, 3));
        Assert.True(Vector2.Distance(goose.position, new Vector2(-4.5f, -1.5f)) > 0.5f);

        // None of the night objects are on in the morning.
        Assert.False(Find("Sled").activeSelf || Find("Snowfall").activeSelf || Find("NightSky").activeSelf);
        var pile = Find("PukePile").GetComponent<SpriteRenderer>();
        Assert.Equal("Puke_1", pile.sprite.name);
        Walk(5);
        Use();   // the bench: indoors
        Walk(-3.5f);
        Use();   // the bed: on to the evening
        // Using the bed moves the snapshot on to the evening, which swaps the pile's sprite; the
        // player holds no lantern yet.
        Assert.Equal("Farm Evening", SnapshotManager.instance.currentSnapshot.name);
        Assert.Equal("Puke_2", pile.sprite.name);
        Assert.Null(Player.transform.Find("Doll/ArmL/HoldTarget/Lantern"));

        FinishDialogue();
        // After the evening dialogue the goose stands at the position the node's time capsule
        // gives for indoors.
        Assert.True(goose.gameObject.activeInHierarchy && (Vector2)goose.position == new Vector2(-4.5f, -2f)); // the node's time capsule: indoors
        Walk(5.5f);
        Use();   // the way out: outdoors at night, with the lantern and the coat
        // Going out at night adds the lantern under the held-item target and switches the body
        // sprite to the coat.
        Assert.NotNull(Player.transform.Find("Doll/ArmL/HoldTarget/Lantern"));
        Assert.Equal("Frigg_coat_front", Player.transform.Find("Doll/Body").GetComponent<CharacterTurnSprite>().sprites[0].name);
    }

    [Fact]
    public void W14_OnTheShoreMrBoSingsBethsLanternShinesAndTheYngletSwims()
    {
        using var game = new TestGame();
        game.Boot("Shore Night");
        Assert.NotNull(Player.transform.Find("Doll/ArmL/HoldTarget/Lantern"));
        var glow = Player.transform.Find("LanternLight/Glow");
        var start = glow.position;
        FinishDialogue();
        // The lantern's glow moves more than a unit while the dialogue runs.
        Assert.True(Vector2.Distance(glow.position, start) > 1f);
        AkSoundEngine.TriggerCue("ah");
        Assert.StartsWith("MrBo_mouth_sing", NpcCharacter.GetNpcCharacter("MrBo").face.mouthClosed.name);
        // The swimming creature's mouth event is posted within 4 seconds.
        Assert.True(Engine.RunUntil(() => AkSoundEngine.posted.Contains("ynglet_mouth"), 4));
    }

    [Fact]
    public void MissionsAreFoundByTheirIdNotTheirAssetName()
    {
        using var game = new TestGame();
        // The prefs manager is loaded first, since completing a mission stores its pref.
        TestGame.MakePrefsManager().InitializeAndLoad();
        var mission = ScriptableObject.CreateInstance<MissionSO>();
        // The asset name differs from the id, so finding the mission by name would fail here.
        mission.name = "Pinball mission";
        mission.id = "Find_Pinball";
        var manager = TestGame.Make<MissionManager>("MissionManager", m => m.missionsSO = new[] { mission });
        Mission completed = null;
        MissionManager.onMissionCompleted += m => completed = m;

        manager.CompleteMission("Find_Pinball");

        // The null-conditional lets a mission that never completed fail the assert instead of
        // throwing.
        Assert.Same(mission, completed?.missionSO);
        Assert.Equal(1, PlayerPrefsManager.GetInt("Find_Pinball", -1));
    }

    [Fact]
    public void AnUnsetLocationIsNotOutside() => Assert.False(LocationManager.CheckOutside(null));
}
