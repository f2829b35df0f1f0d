/*
 * Covers control handling through GameHost commands ("press", "key", "hold", "pad") and checks the
 * screen dump, Rewired maps, the cursor and LockManager locks. Most tests boot ControlsRoom, whose
 * start node opens a dialogue. StartDialogueEnds waits until that dialogue's lock clears. The
 * release tests set GAME_BUILD through BootRelease, and their finally blocks call EndRelease. It
 * clears that variable and the static CheatCodeManager.codeWasUsed flag, since both would
 * otherwise carry into later tests. The cheat-code test needs the host before the boot has
 * finished, because the code is only read while the game boots.
 */
using System;
using System.IO;
using System.Linq;
using Cinemachine;
using Host;
using Rewired;
using Rewired.Integration.UnityUI;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs C1-C6: prompts, layout swap, cursor and UI input, rebinding, cheat code, developer hotkeys and debug camera.</summary>
public class ControlsTests
{
    static bool Shows(string text) => GameHost.Screen().Any(l => l.Contains(text));

    /// <summary>
    /// Up to ten seconds for the DialogueOpen lock to clear, which means the start node's dialogue
    /// has closed.
    /// </summary>
    static void StartDialogueEnds() => Assert.True(Engine.RunUntil(() => !LockManager.CheckLock(LockManager.LockType.DialogueOpen), 10));

    /// <summary>Boots a release build (GAME_BUILD=release) into the snapshot, or only starts the boot if <paramref name="wait"/> is false.</summary>
    static GameHost BootRelease(TestGame game, string snapshot, bool wait = true)
    {
        Environment.SetEnvironmentVariable("GAME_BUILD", "release");
        // With wait true game.Boot returns after the boot; otherwise the host only starts booting,
        // so the caller can type during it.
        if (wait) return game.Boot(snapshot);
        var host = new GameHost(TextWriter.Null);
        Assert.True(host.Boot(snapshot));
        return host;
    }

    static void EndRelease()
    {
        Environment.SetEnvironmentVariable("GAME_BUILD", null);
        CheatCodeManager.codeWasUsed = false;
    }

    [Fact]
    public void PromptsShowTheActiveControllersGlyphs()
    {
        using var game = new TestGame();
        var host = game.Boot("ControlsRoom");
        Engine.RunFrames(2);
        Assert.True(Shows("PromptA/Keyboard/Key: Space bar")); // the node keyboardKey32 names the key
        Assert.True(Shows("PromptB/Keyboard/Key: Backspace"));
        Assert.True(Shows("Left/Keyboard/Key: Left Arrow"));   // the negative pole of HorizontalL
        // While the keyboard is active no stick prompt is shown at all.
        Assert.False(Shows("Stick"));

        // A pad button makes the joystick the current controller; the prompts swap to pad glyphs,
        // and the keyboard prompt objects are gone.
        host.Execute("press A");
        Assert.Equal(ControllerType.Joystick, ControlsManager.instance.currentControlType);
        Assert.True(Shows("PromptA/Joypad: Gamepad_A"));
        Assert.True(Shows("Stick/Joypad: Gamepad_LeftStickX"));  // an axis on the pad: the axis object
        Assert.False(Shows("Keyboard"));

        host.Execute("key Space");
        Assert.True(Shows("PromptA/Keyboard/Key: Space bar"));
        Assert.False(Shows("Joypad"));
    }

    [Fact]
    public void AGlyphTypeWhoseVariantIsUnsetShowsTheBaseGlyph()
    {
        using var game = new TestGame();
        var host = game.Boot("ControlsRoom");
        var prompt = GameObject.Find("PromptA").GetComponent<ControlDependentSprite>();
        // Both prompt types ask for the small variant, and every small sprite, the keyboard key's
        // included, is cleared. The prompt must then fall back to the base glyph (Gamepad_A,
        // keyboardKey), while the key text still takes fontSizeSmall.
        prompt.glyphTypeJoystick = GlyphType.small;
        prompt.glyphTypeKeyboard = GlyphType.small;
        foreach (var glyph in ControlsManager.instance.controllers.SelectMany(c => c.glyphs)) glyph.spriteSmall = null;
        ControlsManager.instance.keyboardKeySmall = null;

        host.Execute("press A");
        Assert.True(Shows("PromptA/Joypad: Gamepad_A"));
        host.Execute("key Space");
        Assert.True(Shows("PromptA/Keyboard: keyboardKey"));
        Assert.True(Shows("PromptA/Keyboard/Key: Space bar"));
        Assert.Equal(prompt.fontSizeSmall, prompt.keyboardGlyphObject.GetComponentInChildren<TMPro.TMP_Text>().fontSize);
    }

    [Fact]
    public void TheControlsPromptShrunkAwayComesBackAtItsSize()
    {
        using var game = new TestGame();
        game.Boot("ControlsRoom");
        var prompt = GameObject.Find("ControlsPrompt").GetComponent<ControlsPrompt>();
        StartDialogueEnds(); // its node enabled the prompt
        // Disable shrinks the prompt away; half a second later its canvas is off.
        prompt.Disable();
        Engine.RunSeconds(0.5f);
        Assert.False(prompt.GetComponent<Canvas>().enabled);

        // After Enable, 0.3 s is enough for the canvas to be back on and the scale to be restored
        // to one.
        prompt.Enable();
        Engine.RunSeconds(0.3f);
        Assert.True(prompt.GetComponent<Canvas>().enabled);
        Assert.Equal(Vector3.one, prompt.transform.localScale);
    }

    [Fact]
    public void SwitchPadSwapsThePlayersLayout()
    {
        using var game = new TestGame();
        var host = game.Boot("ControlsRoom");
        // "pad switch" marks the pad as a Switch pad; after its next press, player 0's joystick
        // maps have the Switch layout enabled and the default one disabled.
        host.Execute("pad switch");
        host.Execute("press A");
        var pad = ReInput.players.GetPlayer(0).controllers.maps.GetAllMaps().Where(m => m.controllerType == ControllerType.Joystick).ToList();
        Assert.True(pad.Single(m => m.layoutId == RewiredConsts.Layout.Joystick.Switch).enabled);
        Assert.False(pad.Single(m => m.layoutId == RewiredConsts.Layout.Joystick.Default).enabled);
        Assert.True(Shows("PromptA/Joypad: SwitchProController_A")); // A is on the right face button now

        host.Execute("key Space"); // another controller brings the default rule set back
        Assert.True(pad.Single(m => m.layoutId == RewiredConsts.Layout.Joystick.Default).enabled);
    }

    [Fact]
    public void CursorShowsOnlyInDialogueAndMenus()
    {
        using var game = new TestGame();
        var host = game.Boot("ControlsRoom");
        Assert.True(Cursor.visible); // the start node's dialogue is open
        StartDialogueEnds();
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // Start opens the pause menu, which shows the cursor and turns the UI input module on.
        host.Execute("press Start");
        Assert.True(Cursor.visible);
        Assert.True(EventSystem.current.currentInputModule.enabled);
    }

    [Fact]
    public void ForcedUiInputWinsAndADisabledMouseHidesTheCursor()
    {
        using var game = new TestGame();
        // A bare EventSystem with the Rewired module and a ControlsManager with no controllers,
        // built without a boot, so the module follows lock changes alone.
        var module = new GameObject("EventSystem", typeof(EventSystem), typeof(RewiredStandaloneInputModule)).GetComponent<RewiredStandaloneInputModule>();
        TestGame.Make<ControlsManager>("ControlsManager", c => c.controllers = new ControllerSO[0]);
        Engine.RunFrames(2);

        // A menu lock turns UI input off, a pause lock turns it back on even while the menu lock
        // holds, and removing the pause lock turns it off again.
        LockManager.SetLock("saving", LockManager.LockType.menu);
        Assert.False(module.enabled);
        LockManager.SetLock("pause", LockManager.LockType.pause);
        Assert.True(module.enabled);
        LockManager.Unlock("pause");
        Assert.False(module.enabled);

        // The MouseDisabled flag hides the cursor. Lifting the menu lock turns UI input back on,
        // though the dialogue lock stays.
        LockManager.SetLock("dialogue", LockManager.LockType.DialogueOpen | LockManager.LockType.MouseDisabled);
        Assert.False(Cursor.visible);
        LockManager.Unlock("saving");
        Assert.True(module.enabled);
    }

    [Fact]
    public void RebindIsSavedAndLoadedOnTheNextBoot()
    {
        using var game = new TestGame();
        var host = game.Boot();
        // Each hold moves the menu selection one step: two down and A, then three up and A.
        foreach (var command in new[] { "hold VerticalLUI 0.3 -1", "hold VerticalLUI 0.3 -1", "press AUI", "wait 0.5",
            "hold VerticalLUI 0.3 1", "hold VerticalLUI 0.3 1", "hold VerticalLUI 0.3 1", "press AUI" }) host.Execute(command); // Settings, Controls
        var mapper = UnityEngine.Object.FindObjectOfType<ControlMapper>();
        Assert.True(mapper.isOpen);
        host.Execute("press AUI"); // the selected field: Interact on the keyboard
        host.Execute("key K");
        // The binding field shows K as soon as the key is pressed.
        Assert.True(Shows("Glyph/Keyboard/Key: K"));
        host.Execute("press BUI"); // Back saves
        Engine.RunSeconds(3);
        Assert.False(mapper.isOpen);

        // Locks left by the first boot are cleared before booting again; the second boot reads the
        // saved map, so the prompt shows K.
        LockManager.Clear();
        game.Boot("ControlsRoom");
        Assert.True(Shows("PromptA/Keyboard/Key: K"));
    }

    [Fact]
    public void CheatCodeAtBootShowsTheHiddenButtons()
    {
        using var game = new TestGame();
        try
        {
            var host = BootRelease(game, null, wait: false);
            // The code is typed a second into the boot, while it still counts.
            Engine.RunSeconds(1);
            host.Execute("key G");
            Assert.False(CheatCodeManager.codeWasUsed); // Shift must be held with it
            host.Execute("key LeftShift+G");
            Assert.True(CheatCodeManager.codeWasUsed);
            Assert.True(Engine.RunUntil(() => Shows("DEBUG SNAPSHOT"), 15));
            // Two steps up and A pick a snapshot button; the base scene loads with the first
            // chapter's first snapshot.
            host.Execute("hold VerticalLUI 0.3 1");
            host.Execute("hold VerticalLUI 0.3 1");
            host.Execute("press AUI");
            Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("ExplorationBase").isLoaded, 10));
            Assert.Same(HostAssets.Timeline.chapters[0].snapshots[0], SnapshotManager.instance.currentSnapshot);
        }
        finally { EndRelease(); }
    }

    [Fact]
    public void AReleaseHidesTheButtonsAndTheCodeCountsOnlyAtBoot()
    {
        using var game = new TestGame();
        try
        {
            // Here the boot has finished before the code is typed, so the flag stays false.
            var host = BootRelease(game, null);
            Assert.True(Shows("NEW GAME"));
            Assert.False(Shows("DEBUG SNAPSHOT"));
            host.Execute("key LeftShift+G");
            Assert.False(CheatCodeManager.codeWasUsed);
        }
        finally { EndRelease(); }
    }

    [Fact]
    public void DeveloperHotkeysShootStepSaveLoadAndReset()
    {
        using var game = new TestGame();
        var host = game.Boot("ControlsRoom");
        StartDialogueEnds();
        // The screenshot is deleted first, so its existence afterwards shows that Alpha1 wrote it.
        var shot = Path.Combine(Application.dataPath, "../Saves/Screenshots/Elk_0000.png");
        if (File.Exists(shot)) File.Delete(shot);
        host.Execute("key Alpha1");
        Assert.True(File.Exists(shot));

        // Alt+S saves in ControlsRoom; Alpha9 then steps on to End Title, Alt+L loads back to the
        // saved ControlsRoom, and Alt+R resets to a new game at Prologue.
        host.Execute("key LeftAlt+S");
        host.Execute("key Alpha9");
        Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("End Title Movable").isLoaded, 10));
        Assert.Equal("End Title", SnapshotManager.instance.currentSnapshot.name);
        host.Execute("key LeftAlt+L");
        Assert.Equal("ControlsRoom", SnapshotManager.instance.currentSnapshot.name);
        host.Execute("key LeftAlt+R");
        Assert.True(ProgressLoaderSaver.isNewGame);
        Assert.Equal("Prologue", SnapshotManager.instance.currentSnapshot.name);
    }

    [Fact]
    public void DebugCameraPansZoomsAndPlaysItsShots()
    {
        using var game = new TestGame();
        var host = game.Boot("ControlsRoom");
        var cam = GameObject.Find("DebugCam").GetComponent<CinemachineVirtualCamera>();
        host.Execute("key LeftAlt+Keypad0");
        Assert.True(cam.enabled);
        host.Execute("key KeypadEnter"); // first shot
        host.Execute("key Keypad6 1");   // pan right a second at speed 5
        host.Execute("key Keypad2 1");   // zoom out a second at 2 a second
        host.Execute("key KeypadEnter"); // second shot
        // Five units a second for one second gives x 5; a size of 12 after one second at 2 a
        // second means the lens started at 10.
        Assert.Equal(5f, cam.transform.position.x, 1);
        Assert.Equal(12f, cam.m_Lens.OrthographicSize, 1);

        host.Execute("key KeypadPeriod"); // the dolly from the first shot to the second, in 5 s
        // Just after the dolly starts the camera is still near the first shot; five seconds later
        // the main camera matches the second shot.
        Assert.True(cam.transform.position.x < 0.5f);
        Engine.RunSeconds(5);
        Assert.Equal(5f, Camera.main.transform.position.x, 1);
        Assert.Equal(12f, Camera.main.orthographicSize, 1);
    }
}
