/*
 * Drives the dialogue jobs end to end with simulated input. TalkTo clears visited nodes and saved
 * progress, boots the square, walks west by the given x and presses A, so most tests start inside
 * a conversation. AdvanceTo and Finish then step through the lines by waiting for the continue
 * prompt and pressing A, and each test checks bubble text, faces, positions and posted sounds on
 * the way. A few tests build components or Yarn lines by hand instead, to pin down single rules:
 * missing lines, surplus options, locale-independent default numbers and labels under a root
 * canvas.
 */
using System;
using Host;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Jobs W4, W5, W10-W13 in the Village Talk snapshot (the village square: Ylva at x = -3, Bo at -7, the closet at -11,
/// Sigrid at -14, north of the path the player walks west along), and the rules they rest on.
/// </summary>
public class DialogueTests
{
    /// <summary>
    /// Read fresh on each access, so it gives the current player character even after the game is
    /// booted again.
    /// </summary>
    static NpcCharacter Player => PlayerCharacterManager.instance.currentPlayerCharacter;
    /// <summary>
    /// True while the Yarn runner is inside a dialogue; TalkTo waits for it to turn on and Finish
    /// waits for it to turn off.
    /// </summary>
    static bool Talking => DialogueElk.instance.dialogueRunner.isDialogueRunning;
    /// <summary>
    /// Text of the first TMP_Text under the normal speech bubble; AdvanceTo waits for LineShown
    /// before comparing it, and also requires the bubble to be visible.
    /// </summary>
    static string Bubble => SpeechBubbleManager.instance.normalBubble.GetComponentInChildren<TMPro.TMP_Text>().text;

    /// <summary>
    /// Used in place of TestGame.Press within this class. It asserts that the simulated press was
    /// accepted, runs two frames so the press is handled before the caller checks state, then
    /// optionally waits thenSeconds.
    /// </summary>
    static void Press(string action, float thenSeconds = 0)
    {
        Assert.True(Rewired.ReInput.Simulate.Press(action));
        Engine.RunFrames(2);
        Engine.RunSeconds(thenSeconds);
    }

    /// <summary>
    /// Boots into the square, as a new process does (no progress read, no node visited), walks west and presses A.
    /// </summary>
    static TestGame TalkTo(float x)
    {
        var game = new TestGame();
        // Clears visited nodes and gives a new, empty progress on save file 0, so branches that
        // depend on earlier visits or a saved bet start from scratch even after another test in
        // the same process.
        NodeVisitedTracker.Clear();
        ProgressLoaderSaver.progress = new ProgressLoaderSaver.Progress();
        ProgressLoaderSaver.currentSaveFile = 0;
        game.Boot("Village Talk");
        // Holding left for -x / runSpeed seconds covers -x units west, e.g. 3 units for x = -3.
        Hold("HorizontalL", -1, -x / Player.runSpeed);
        Press("A");
        // The talk must start within 3 seconds of the press, or the test fails here.
        Assert.True(Engine.RunUntil(() => Talking, 3));
        return game;
    }

    /// <summary>
    /// The continue prompt is active once a line is fully out and waits for A.
    /// </summary>
    static bool LineShown => DialogueUIElk.instance.continuePrompt.activeSelf;

    /// <summary>Lets each line be typed out and presses A to go on, until the bubble shows the text.</summary>
    static void AdvanceTo(string text)
    {
        // At most 20 lines, so a text that never comes fails on the assertion below instead of
        // looping forever.
        for (int i = 0; i < 20; i++)
        {
            // The result is ignored: if no prompt shows within 5 seconds, the loop still presses A
            // and goes on.
            Engine.RunUntil(() => LineShown, 5);
            // Both conditions must hold: a matching text in a hidden bubble does not count.
            if (Bubble == text && SpeechBubbleManager.instance.isVisible) return;
            Press("A");
        }
        // Reached only after 20 presses without a match, so it fails and reports the last bubble
        // text.
        Assert.Equal(text, Bubble);
    }

    static void Finish()
    {
        // Up to 20 presses, half a second apart, stopping as soon as the dialogue has ended.
        for (int i = 0; i < 20 && Talking; i++) Press("A", 0.5f);
        Assert.False(Talking);
    }

    static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    /// <summary>
    /// Name of the sprite on the character's face renderer; the mouth sprites are named like
    /// Ylva_mouth_angry_closed.
    /// </summary>
    static string Mouth(string character) => Find<NpcCharacter>(character).face.GetComponent<SpriteRenderer>().sprite.name;

    [Fact]
    public void W4_TalkToYlva()
    {
        using var game = TalkTo(-3);
        var ylva = Find<NpcCharacter>("Ylva");
        AdvanceTo("Oh! Hello there, Frigg!");
        Assert.Equal("Ylva_mouth_veryHappy_closed", Mouth("Ylva"));
        // The bubble's anchoredPosition must equal Ylva's speech bubble anchor converted to screen
        // pixels through the main camera.
        var anchor = RectTransformUtility.WorldToScreenPoint(Camera.main, ylva.dialogueAgent.speechBubbleAnchor.transform.position);
        Assert.Equal(anchor, SpeechBubbleManager.instance.normalBubble.GetComponent<RectTransform>().anchoredPosition);

        AdvanceTo("Hi Ylva. What are you doing out here?");
        // Frigg faces west (x < 0) and Ylva faces east (x > 0).
        Assert.True(Player.direction.x < 0 && ylva.direction.x > 0);
        AdvanceTo("Do you think the boat comes today?");
        // A brings up the options; Fire2 then picks the second one, which the screen lists as
        // Option2.
        Press("A");
        Assert.Contains(GameHost.Screen(), l => l.EndsWith("Option2/Text: Not before Sunday."));
        Press("Fire2");
        AdvanceTo("Not before Sunday.");
        Assert.Equal("Frigg_mouth_notImpressed_closed", Mouth("Frigg"));
        // Once an option is chosen, no active Option1 is left in the scene.
        Assert.False(GameObject.Find("Option1"));

        AdvanceTo("You are no fun.");
        Assert.Equal("Ylva_mouth_angry_closed", Mouth("Ylva"));
        Press("A");
        Engine.RunUntil(() => LineShown, 5);
        // This line is spoken by someone off screen, so the off-screen bubble type is used instead
        // of the normal one.
        Assert.Equal(SpeechBubbleType.offScreen, SpeechBubbleManager.instance.currentType);
        Assert.Contains(GameHost.Screen(), l => l.EndsWith("SpeechBubbleOffScreen/Text: Ylva! Dinner is ready!"));
        Assert.Equal(-30f, HeadCamera.instance.transform.position.x, 2);

        Finish();
        // Ending the talk switches to the Village Evening snapshot; the wait also requires the
        // switch to have finished.
        Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "Village Evening" && !SnapshotManager.isWorking, 5));
        float x = Player.transform.position.x;
        // After the switch the player can walk again: half a second east must move more than one
        // unit.
        Hold("HorizontalL", 1, 0.5f);
        Assert.True(Player.transform.position.x > x + 1);
    }

    [Fact]
    public void W5_BoIsStagedAndTheDialogueWaitsForHim()
    {
        using var game = TalkTo(-6.5f);
        var bo = Find<NpcCharacter>("Bo");
        AdvanceTo("The old closet talks at night.");
        // On this line Bo points at the closet: his right arm sits on the closet's LookAt, and his
        // pupils sit west of his eyes' centre.
        Assert.Equal(GameObject.Find("Closet").GetComponentInChildren<LookAt>().transform.position, bo.armR.transform.position);
        Assert.True(bo.face.eyes.pupils.transform.position.x < bo.face.eyes.transform.position.x);

        // The press starts Bo's walk to the bench. The bubble keeps the old line while he walks,
        // and the next line comes only once he has arrived.
        Press("A", 0.3f);
        Assert.True(bo.isWalkingToTarget);
        Assert.Equal("The old closet talks at night.", Bubble);
        Assert.True(Engine.RunUntil(() => Bubble == "Let us sit down.", 3));
        Engine.RunUntil(() => LineShown, 3);
        Assert.Equal(new Vector3(-8.5f, -1.5f), bo.transform.position);
        Assert.Equal("Bo_mouth_veryHappy_closed", Mouth("Bo"));

        AdvanceTo("Ah. A good bench.");
        Assert.Equal(new Vector3(-9f, 2.3f), bo.transform.position);
        Assert.InRange(Vector2.Distance(new Vector2(0.35f, 0.7f), bo.armR.transform.localPosition), 0, 0.01f); // back at his side after StopPoint
        Assert.True(bo.dollAnimator.GetBool("sit_fr"));
        Assert.Equal(2, bo.dollAnimator.GetInteger("legs"));
        AdvanceTo("It is getting dark.");
        // The evening line darkens the scene to alpha 0.6 and switches the lantern on.
        Assert.Equal(0.6f, Find<SpriteRenderer>("Darkness").color.a, 2);
        Assert.True(Find<SpriteRenderer>("Lantern").enabled);
        Assert.InRange(Vector2.Distance(new Vector2(3.25f, -0.2f).normalized, bo.direction), 0, 0.01f); // to Frigg's LookAt, from the bench
        AdvanceTo("I am coming with you.");
        // This line also sets Find_Pinball to 1 in the player prefs; -1 is only the default
        // returned when the key is absent.
        Assert.Equal(1, PlayerPrefsManager.GetInt("Find_Pinball", -1));

        Finish();
        // Bo follows Frigg: after she walks east for 1.5 seconds he is between 0.6 and 2.5 units
        // from her.
        Hold("HorizontalL", 1, 1.5f);
        Assert.InRange(Vector2.Distance(bo.transform.position, Player.transform.position), 0.6f, 2.5f);
    }

    // W5: staging leaves alone the face parts a character lacks: a character without a face ends its interaction, one
    // without crying whites stops crying.
    [Fact]
    public void W5_StagingSparesTheFacePartsACharacterLacks()
    {
        using var game = new TestGame();
        game.Boot("Village Talk");
        var go = new GameObject("Scarecrow");
        // Kept inactive while both components are added, so both are attached before Unity wakes
        // them on activation; the faceless character's EndInteraction must still clear
        // isIdleTalking.
        go.SetActive(false);
        var agent = go.AddComponent<DialogueAgent>();
        var scarecrow = go.AddComponent<Character>();
        go.SetActive(true);
        agent.EndInteraction();
        Assert.False(scarecrow.isIdleTalking);

        var ylva = Find<NpcCharacter>("Ylva");
        var eyes = ylva.face.eyes;
        ylva.Turn(Vector2.down); // to the camera, eyes showing
        // With cryingEyes removed, switching to crying whites and back again must leave the normal
        // whites shown within 3 seconds.
        eyes.cryingEyes = null;
        ylva.SetCryingWhites();
        ylva.SetNormalWhites();
        Assert.True(Engine.RunUntil(() => eyes.eyeWhites.gameObject.activeSelf, 3));
    }

    [Fact]
    public void W10_NarrationFillsTheScreenUntilA()
    {
        using var game = TalkTo(-3);
        AdvanceTo("Do you think the boat comes today?");
        Press("A");
        Press("Fire1");
        var narrator = Narrator.instance.canvas;
        // The narration may take a few presses to reach; the loop stops as soon as the narrator
        // text is no longer empty.
        for (int i = 0; i < 10 && Narrator.instance.text.text == ""; i++) Press("A", 0.5f);
        Assert.True(narrator.enabled);

        Assert.Equal("The sun sinks behind the hills.", Narrator.instance.text.text);
        Assert.False(SpeechBubbleManager.instance.isVisible);
        // Narration does not time out: it is still up after 3 seconds, and it closes only on A.
        Engine.RunSeconds(3);
        Assert.True(narrator.enabled);
        Press("A");
        Assert.False(narrator.enabled);
    }

    [Fact]
    public void W11_TheSignNamesANodeAndTheBetIsSavedAndLoaded()
    {
        using (var game = TalkTo(-3))
        {
            // The sign's label is checked before any talk has started.
            Assert.Equal("VILLAGE SQUARE - THE BOAT COMES ON SUNDAYS", Find<TMPro.TMP_Text>("Label").text);
            AdvanceTo("Do you think the boat comes today?");
            Press("A");
            // Fire1 picks the first option, the bet that the boat comes today, which is kept in
            // $boat_bet.
            Press("Fire1");
            Finish();
            Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "Village Evening" && !SnapshotManager.isWorking, 5));

            // Once the save icon has turned and the file is written: the next boot, to the menu, and Continue.
            Engine.RunSeconds(3);
            // Only the visited nodes are cleared before the reboot; the bet comes back from the
            // file written at the end of the evening switch.
            NodeVisitedTracker.Clear();
            game.Boot();
            Press("AUI");
            Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "Village Evening" && MySceneManager.instance.isInitialized, 15));
            Assert.Equal("today", VariableStorageElk.instance.GetValue("$boat_bet").AsString);

            // Walking back to Ylva after loading, she refers to the saved bet.
            Hold("HorizontalL", -1, 0.75f);
            Press("A", 2);
            AdvanceTo("You said the boat comes today.");
            Finish();
            // The second talk in this session opens on a different line, since her first node has
            // now been visited.
            Hold("HorizontalL", -1, 0.2f);
            Press("A");
            AdvanceTo("Back again, Frigg?");
        }
    }

    [Fact]
    public void W11_ALanguageChangeKeepsTheStoryVariables()
    {
        using var game = TalkTo(-3);
        AdvanceTo("Do you think the boat comes today?");
        Press("A");
        Press("Fire1");
        Finish();
        // Changing the language must leave the story variables in the storage as they were.
        SettingsManager.instance.language = Language.da;
        Assert.Equal("today", VariableStorageElk.instance.GetValue("$boat_bet").AsString);
        Assert.True(VariableStorageElk.instance.GetValue("$day_over").AsBool);
    }

    [Fact]
    public void W11_DefaultNumbersReadTheSameInEveryLocale()
    {
        using var game = new TestGame();
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // The culture is set to German, where the decimal separator is a comma, and restored in
        // finally so later tests are not affected; the default "1.5" must still read as 1.5.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            var storage = Make<VariableStorageElk>("Storage", v => v.defaultVariables = new[]
            {
                new VariableStorageElk.DefaultVariable { name = "speed", value = "1.5" }
            });
            Assert.Equal(1.5f, storage.GetValue("$speed").AsNumber);
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void W11_ALabelDirectlyUnderARootCanvasGetsItsText()
    {
        using var game = new TestGame();
        game.Boot();
        string exception = null;
        // Exceptions logged while the label starts up are captured and asserted null after the
        // handler is removed, because Unity only logs an exception thrown in a component callback
        // and the test would otherwise pass.
        Application.LogCallback onLog = (message, trace, type) => { if (type == LogType.Exception) exception = message; };
        Application.logMessageReceived += onLog;
        try
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            var label = new GameObject("Label", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI));
            label.transform.SetParent(canvas.transform, false);
            // DialogueToText must replace the key Menu_Back with Back within three frames, even
            // though the label sits directly under a root canvas.
            label.GetComponent<TMPro.TMP_Text>().text = "Menu_Back";
            label.AddComponent<DialogueToText>();
            Engine.RunFrames(3);
            Assert.Equal("Back", label.GetComponent<TMPro.TMP_Text>().text);
        }
        finally { Application.logMessageReceived -= onLog; }
        Assert.Null(exception);
    }

    [Fact]
    public void AMissingLineIsSkippedAndOptionsBeyondTheButtonsAreLeftOut()
    {
        using var game = new TestGame();
        game.Boot("Village Talk");
        var ui = DialogueUIElk.instance;
        var strings = new System.Collections.Generic.Dictionary<string, string>();
        // A line whose ID has no entry in the string table must let the dialogue continue.
        Assert.Equal(Yarn.Dialogue.HandlerExecutionType.ContinueExecution,
            ui.RunLine(new Yarn.Line { ID = "line:missing" }, strings, () => { }));

        // One more option than there are buttons: every button is filled and shown, and the extra
        // option is left out.
        var options = new Yarn.OptionSet.Option[ui.optionButtons.Count + 1];
        for (int i = 0; i < options.Length; i++)
        {
            options[i] = new Yarn.OptionSet.Option { Line = new Yarn.Line { ID = "option" + i }, ID = i };
            strings["option" + i] = "Option " + i;
        }
        int chosen = -1;
        ui.RunOptions(new Yarn.OptionSet { Options = options }, strings, o => chosen = o);
        Engine.RunFrames(2);
        Assert.All(ui.optionButtons, b => Assert.True(b.gameObject.activeSelf));
        // Choosing button 1 reports option ID 1 to the callback and hides the button container.
        ui.SetOption(1);
        Engine.RunFrames(2);
        Assert.Equal(1, chosen);
        Assert.False(ui.buttonContainer.activeSelf);
    }

    [Fact]
    public void W12_TheClosetsVoicesAreSubtitledInTime()
    {
        using var game = TalkTo(-11);
        var subtitle = Find<TMPro.TMP_Text>("Subtitle");
        AdvanceTo("Voices... from the closet?");
        Press("A");
        // The subtitles follow the voice event: empty at first, the first line after 0.6 s, the
        // second 2.6 s later, then empty again 2.5 s after that.
        Assert.Contains("closet_talk_discussion_on_elk", AkSoundEngine.posted);
        Assert.Equal("", subtitle.text);
        Engine.RunSeconds(0.6f);
        Assert.Equal("Did you hear? The elk is back.", subtitle.text);
        Engine.RunSeconds(2.6f);
        Assert.Equal("Hush! Someone is listening.", subtitle.text);
        Engine.RunSeconds(2.5f);
        Assert.Equal("", subtitle.text);
    }

    [Fact]
    public void W13_SigridsTricksWorkTheProps()
    {
        using var game = TalkTo(-14);
        var mom = Find<SpriteRenderer>("CaveDrawing_mom");
        // A placeholder sprite registered as the mom creation; the cave drawing must then show
        // that very object, in white.
        var face = Sprite.Placeholder("MomsFace");
        CreationsManager.instance.Add("mom", face);

        AdvanceTo("Whoa, the bottle!");
        Assert.Null(GameObject.Find("Bottle"));
        // The smashed bottle is gone and 20 shards are left in its place.
        Assert.Equal(20, UnityEngine.Object.FindObjectsOfType<SmashBottleShard>().Length);
        AdvanceTo("And now the phone is gone.");
        Assert.False(Find<SpriteRenderer>("Phone").enabled);
        AdvanceTo("The lights show your drawings on the cave wall.");
        Assert.Same(face, mom.sprite);
        Assert.Equal(Color.white, mom.color);
        // No dad creation is registered, so that drawing keeps its blank sprite.
        Assert.Equal("CaveDrawingBlank", Find<SpriteRenderer>("CaveDrawing_dad").sprite.name);
        AdvanceTo("The squirrel jumps when I whistle.");
        Assert.InRange(Vector3.Distance(GameObject.Find("Branch").transform.position, GameObject.Find("Squirrel").transform.position), 0, 0.1f);
        AdvanceTo("Now dance!");
        Assert.Equal("play", Find<Animator>("Jukebox").currentState);
        Assert.Contains("jukebox_play", AkSoundEngine.posted);
        // The controls prompt stays up while the talk runs and is hidden within half a second
        // after it ends.
        var prompt = Find<Canvas>("ControlsPrompt");
        Assert.True(prompt.enabled);
        Finish();
        Engine.RunSeconds(0.5f);
        Assert.False(prompt.enabled);
    }

    [Fact]
    public void BShowsTheNextLineAtOnce()
    {
        using var game = TalkTo(-3);
        AdvanceTo("Oh! Hello there, Frigg!");
        // B moves straight to the next line, with the full text already shown in the bubble.
        Press("B");
        Assert.Equal("Hi Ylva. What are you doing out here?", Bubble);
        Assert.Equal(int.MaxValue, SpeechBubbleManager.instance.normalBubble.GetComponentInChildren<TMPro.TMP_Text>().maxVisibleCharacters);
    }

    [Fact]
    public void AnNpcThatASimpleIControlsIsToggledOncePerTalk()
    {
        using var game = TalkTo(-14);
        Assert.NotNull(GameObject.Find("Spotlight"));
        // Exactly one spotlight event is posted for the talk, and it is spotlight_on.
        Assert.Equal(new[] { "spotlight_on" }, AkSoundEngine.posted.FindAll(e => e.StartsWith("spotlight")));
    }
}
