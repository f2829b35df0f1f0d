/*
 * Walks the player through the Village snapshot with held and pressed simulated input, and checks
 * position, facing, sprites, sound switches and posted events. Distances are turned into hold
 * times by dividing them by the player's runSpeed. Some tests add objects at run time, such as a
 * poster stone or black bars, to pin down how A picks an interactable and how the bars follow the
 * resolution.
 */
using System;
using Host;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Jobs W2 (walk the player) and W3 (interact with things) in the Village snapshot, and the rules they rest on.</summary>
public class ExplorationTests
{
    static NpcCharacter Player => PlayerCharacterManager.instance.currentPlayerCharacter;
    static bool Talking => DialogueElk.instance.dialogueRunner.isDialogueRunning;

    /// <summary>Walks west along the path (the interactables stand every 3 units from x = -3).</summary>
    static void WalkWest(float units) => Hold("HorizontalL", -1, units / Player.runSpeed);

    static void FinishDialogue()
    {
        // Presses A every half second, at most ten times, until the dialogue has ended.
        for (int i = 0; i < 10 && Talking; i++)
        {
            Press("A");
            Engine.RunSeconds(0.5f);
        }
        Assert.False(Talking);
    }

    static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    [Fact]
    public void W2_PlayerWalksFacesStepsAndStopsAtWalls()
    {
        using var game = new TestGame();
        game.Boot("Village");
        Assert.Equal("Frigg", Player.name);

        // A quarter second west the ground is still wood (wood_hollow); after 0.75 s in all, the
        // player is at x = -3 on dirt.
        Hold("HorizontalL", -1, 0.25f);
        Assert.Equal("wood_hollow", AkSoundEngine.switches["switch_material"]);
        Hold("HorizontalL", -1, 0.5f);
        Assert.InRange(Player.transform.position.x, -3.05f, -2.95f);
        // Facing west is intDirection 1, and it uses the side sprite, flipped.
        Assert.Equal(1, Player.intDirection);
        var body = Find<CharacterTurnSprite>("Body").spriteRenderer;
        Assert.Equal("Frigg_body_side", body.sprite.name);
        Assert.True(body.flipX);
        Assert.Contains("footstep_player", AkSoundEngine.posted);
        Assert.Equal("dirt", AkSoundEngine.switches["switch_material"]);
        Assert.Equal(-3f, Camera.main.transform.position.x, 2);

        // Holding down turns the player to the front (intDirection 0) and moves them down to about
        // y = -1.4.
        Hold("VerticalL", -1, 0.5f);
        Assert.Equal(0, Player.intDirection);
        Assert.Equal("Frigg_body_front", body.sprite.name);
        Assert.InRange(Player.transform.position.y, -1.45f, -1.35f);

        // Three seconds east stops near x = 2 against a wall, and the doll's isMoving is cleared.
        Hold("HorizontalL", 1, 3f);
        Assert.InRange(Player.transform.position.x, 1.9f, 2.2f);
        Assert.False(Find<Animator>("Doll").GetBool("isMoving"));
    }

    [Fact]
    public void W3_WellTalksFirstThenRunsItsModules()
    {
        using var game = new TestGame();
        game.Boot("Village");
        WalkWest(3);
        // Captured before the interaction, so the check further down sees this same LookAt moved
        // to LookAtBottom.
        var lookAt = Find<SimpleI>("Well").GetLookAt().transform;

        // The well talks first: no bucket sound is posted until the dialogue ends, and the player
        // faces it with direction.x near 0.
        Press("A");
        Engine.RunSeconds(2);
        Assert.Contains(GameHost.Screen(), l => l.Contains("The old well."));
        Assert.DoesNotContain("well_bucket_down", AkSoundEngine.posted);
        Assert.Equal(0f, Player.direction.x, 2);

        FinishDialogue();
        Engine.RunSeconds(0.5f);
        Assert.Contains("well_bucket_down", AkSoundEngine.posted);
        Assert.Contains("well_rope", AkSoundEngine.posted);
        Assert.Equal("lower", Find<Animator>("Bucket").currentState);
        Assert.True(Find<ParticleSystem>("Splash").particleCount > 0);
        Assert.Equal(GameObject.Find("LookAtBottom").transform.position, lookAt.position);
        Assert.NotNull(GameObject.Find("BucketDown"));
        Assert.NotNull(GameObject.Find("CrankTurned"));

        // Using the well again raises the bucket and removes CrankTurned.
        Press("A");
        FinishDialogue();
        Engine.RunSeconds(0.5f);
        Assert.Contains("well_bucket_up", AkSoundEngine.posted);
        Assert.Null(GameObject.Find("CrankTurned"));
    }

    [Fact]
    public void APicksTheNearestInteractableThatCanBeUsed()
    {
        using var game = new TestGame();
        game.Boot("Village");
        // Frigg stops at x = -2.8, which is 0.05 from the new stone at -2.85 and 0.2 from the well
        // at -3, so A opens the stone's poster and starts no dialogue.
        WalkWest(2.8f);
        var stone = TestGame.Make<PosterI>("Stone", p =>
        {
            p.gameObject.layer = Characters.YarnLayer;
            p.transform.position = new Vector3(-2.85f, 0);
            p.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            p.posterCanvas = new GameObject("StonePoster").AddComponent<Canvas>();
            p.openAudioEvent = "stone_poster";
        });

        Press("A");
        Assert.True(stone.posterCanvas.enabled);
        Assert.False(Talking);
        // The second A closes the poster.
        Press("A");
        Engine.RunSeconds(1);

        // With the well made non-interactable and the stone inactive, A finds nothing to use: no
        // talk starts and no bucket sound is posted.
        Find<SimpleI>("Well").interactable = false;
        stone.gameObject.SetActive(false);
        Engine.RunFrames(1);
        Press("A");
        Engine.RunSeconds(1);
        Assert.False(Talking);
        Assert.DoesNotContain("well_bucket_down", AkSoundEngine.posted);
    }

    [Fact]
    public void APosterHoldsThePlayerUntilAClosesIt()
    {
        using var game = new TestGame();
        game.Boot("Village");
        WalkWest(6);
        var poster = GameObject.Find("NoticePoster").GetComponent<Canvas>();

        Press("A");
        Assert.True(poster.enabled);
        Assert.Contains("poster_open", AkSoundEngine.posted);
        // While the poster is open the player does not move.
        Hold("HorizontalL", 1, 0.5f);
        Assert.Equal(-6f, Player.transform.position.x, 2);

        Press("A");
        Engine.RunSeconds(2);
        Assert.Contains("poster_close", AkSoundEngine.posted);
        Assert.False(poster.enabled);
        // Closing the poster starts a dialogue about the harvest feast.
        Assert.Contains(GameHost.Screen(), l => l.Contains("harvest feast"));
        FinishDialogue();
        Hold("HorizontalL", 1, 0.5f);
        Assert.True(Player.transform.position.x > -5f);
    }

    [Fact]
    public void TheMissionWaitsForTheSceneLoadAndTheGateTeleports()
    {
        using var game = new TestGame();
        game.Boot("Village");
        WalkWest(21);

        Press("A");
        // A starts the mission and the Pinball scene is valid within 3 seconds, but Find_Pinball
        // is set only later, and by then the scene has finished loading.
        Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetSceneByName("Pinball").IsValid(), 3));
        Assert.NotEqual(1, PlayerPrefsManager.GetInt("Find_Pinball", -1));
        Assert.True(Engine.RunUntil(() => PlayerPrefsManager.GetInt("Find_Pinball", -1) == 1, 5));
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Pinball").isLoaded);
        // B leaves the Pinball scene and unloads it.
        Press("B");
        Engine.RunSeconds(1);
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Pinball").IsValid());

        // Three units further west is the gate, which moves the player to House at (0, 40) under
        // the indoor camera; the Well is no longer found there.
        WalkWest(3);
        Press("A");
        Assert.True(Engine.RunUntil(() => LocationManager.instance.currentLocation == "House" && TransitionCanvas.instance.isCompletelyTransparent, 10));
        Assert.Equal(new Vector2(0, 40), (Vector2)Player.transform.position);
        Assert.Equal("CM Indoor", Find<CameraManager>("Main Camera").currentVirtual.name);
        Assert.Null(GameObject.Find("Well"));
    }

    [Fact]
    public void BlackBarsFollowTheResolutionUntilTheyAreDestroyed()
    {
        using var game = new TestGame();
        game.Boot("Village");
        BlackBars Bars(string name) => Make<BlackBars>(name, b =>
        {
            b.topBar = new GameObject("Top", typeof(RectTransform)).GetComponent<RectTransform>();
            b.bottomBar = new GameObject("Bottom", typeof(RectTransform)).GetComponent<RectTransform>();
            b.rightBar = new GameObject("Right", typeof(RectTransform)).GetComponent<RectTransform>();
            b.leftBar = new GameObject("Left", typeof(RectTransform)).GetComponent<RectTransform>();
        });
        // One set is destroyed before the resolution changes, so its handler must already be gone
        // from OnChangeAspectRatio.
        var gone = Bars("GoneBars");
        var bars = Bars("Bars");
        UnityEngine.Object.Destroy(gone.gameObject);
        Engine.RunFrames(1);
        try
        {
            Screen.width = 1440; // 4:3, letterboxed top and bottom
            Engine.RunFrames(2);
            // At 1440 × 1080 a 16:9 picture is 810 high, leaving 135 pixels, 0.125 of the height,
            // for each bar, so the top bar starts at 0.875.
            Assert.Equal(0.875f, bars.topBar.anchorMin.y, 3);
            // Unity's overloaded == makes b == null true for a destroyed component, so this
            // catches a destroyed set that is still subscribed.
            Assert.DoesNotContain(CameraManager.OnChangeAspectRatio.GetInvocationList(), d => d.Target is BlackBars b && b == null);
        }
        finally { Screen.width = 1920; }
    }
}
