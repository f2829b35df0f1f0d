/*
 * Drives the menus with GameHost text commands such as "hold VerticalLUI 0.3 -1", "press AUI" and
 * "wait 0.5", run one by one. Each test checks the selected UI object, whether a canvas is
 * enabled, button labels, stored preferences, loaded scenes and the bytes of the save file. A
 * TestGame keeps one data folder, so saves and settings written in one boot are read by the next.
 * Reboot starts that second boot, and PlayToPrologueHome plays from the title to a snapshot that
 * records the story's progress. The tests cover selection wrapping, chapter select and slots,
 * settings, the save file's layout and the pause menu.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs B2-B6: the menus, save slots, settings, the save file and the pause menu, driven by typed commands.</summary>
public class MenuTests
{
    /// <summary>
    /// Commands run in the given order, each one before the next.
    /// </summary>
    static void Run(GameHost host, params string[] commands)
    {
        foreach (var command in commands) host.Execute(command);
    }

    static GameObject Selected => EventSystem.current.currentSelectedGameObject;

    static string Label(string path) => GameObject.Find(path).GetComponentInChildren<TMPro.TMP_Text>().text;

    /// <summary>
    /// A menu counts as shown when its Canvas component is enabled, not when its object is active.
    /// </summary>
    static bool IsOn(string subMenu) => GameObject.Find(subMenu).GetComponent<Canvas>().enabled;

    /// <summary>A new boot in the same data folder, as a second start of the program.</summary>
    static GameHost Reboot(TestGame game)
    {
        LockManager.Clear();
        return game.Boot();
    }

    // From the title, through the chapter select, into the story's second moment, which saves the story's step.
    static GameHost PlayToPrologueHome(TestGame game)
    {
        var host = game.Boot();
        // Down to Chapters, open it, down to the second snapshot, load it, wait, then A to reach
        // Prologue Home.
        Run(host, "hold VerticalLUI 0.3 -1", "press AUI", "wait 0.5", "hold VerticalLUI 0.3 -1", "press AUI", "wait 4", "press A", "wait 4");
        Assert.Equal("Prologue Home", SnapshotManager.instance.currentSnapshot.name);
        return host;
    }

    [Fact]
    public void B2_SelectionWrapsHighlightFollowsSubMenusGoBackAndExitQuits()
    {
        using var game = new TestGame();
        var host = game.Boot();
        Assert.Equal("NewGame", Selected.name); // Continue is hidden in a new game and skipped by the links
        // Up from the top item wraps to Exit, the last one.
        Run(host, "hold VerticalLUI 0.3 1");
        Assert.Equal("Exit", Selected.name);
        // The highlighter must sit within one unit of the selected item.
        Assert.True((Selected.transform.position - GameObject.Find("MenuHighlighter").transform.position).magnitude < 1);
        // Two steps down from Exit wrap past NewGame to Chapters.
        Run(host, "hold VerticalLUI 0.3 -1", "hold VerticalLUI 0.3 -1");
        Assert.Equal("Chapters", Selected.name);

        Run(host, "press AUI");
        Assert.True(IsOn("ChaptersMenu"));
        Assert.False(IsOn("MainSubMenu"));
        Run(host, "press BUI");
        Assert.True(IsOn("MainSubMenu"));
        // Going back restores the selection to the item that opened the submenu.
        Assert.Equal("Chapters", Selected.name);

        // Four steps down from Chapters reach Exit; pressing it sets both quit flags.
        Run(host, "hold VerticalLUI 0.3 -1", "hold VerticalLUI 0.3 -1", "hold VerticalLUI 0.3 -1", "hold VerticalLUI 0.3 -1", "press AUI");
        Assert.True(Engine.quitRequested);
        Assert.True(host.quit);
    }

    [Fact]
    public void B3_ChapterSelectReloadsIntoASnapshotSlotShowsProgressContinueLoadsIt()
    {
        using var game = new TestGame();
        var host = game.Boot();
        Run(host, "hold VerticalLUI 0.3 -1", "press AUI", "wait 0.5");
        var buttons = GameObject.Find("Snapshots").GetComponentsInChildren<GenericButton>();
        // The buttons list the first chapter's snapshots in the same order.
        Assert.Equal(HostAssets.Timeline.chapters[0].snapshots, buttons.Select(b => b.snapshot));
        Run(host, "hold VerticalLUI 0.3 -1", "press AUI", "wait 0.7");
        Assert.True(TransitionCanvas.instance.loadingImage.activeSelf); // behind the loading transition
        Run(host, "wait 4");
        Assert.True(SceneManager.GetSceneByName("ExplorationBase").isLoaded);
        Assert.False(SceneManager.GetSceneByName("Main Menu").isLoaded);
        Assert.Equal("Prologue Road", SnapshotManager.instance.currentSnapshot.name);
        // Plays on, then pauses and goes back to the title, where Continue is now shown and
        // selected.
        Run(host, "press A", "wait 4", "press Start", "hold VerticalLUI 0.3 -1", "press AUI", "wait 5");

        var all = HostAssets.AllSnapshots.ToList();
        int position = all.FindIndex(s => s.name == "Prologue Home");
        // The last snapshot counts as one past its index, so a save there shows 100%.
        if (position == all.Count - 1) position++;
        Assert.Equal("Continue", Selected.name);
        Run(host, "hold VerticalLUI 0.3 -1", "press AUI", "wait 0.5");
        // Progress is the snapshot's index over the snapshot count, rounded up: index 1 of 20
        // gives ceil(100 * 1 / 20) = 5, so "FILE 1 (5%)". The untouched slot shows 0%.
        Assert.Equal($"FILE 1 ({Mathf.CeilToInt(100f * position / all.Count)}%)", Label("File1"));
        Assert.Equal("FILE 2 (0%)", Label("File2"));

        // Back, up to Continue, and load: play resumes at the saved snapshot.
        Run(host, "press BUI", "hold VerticalLUI 0.3 1", "press AUI", "wait 5");
        Assert.True(SceneManager.GetSceneByName("ExplorationBase").isLoaded);
        Assert.Equal("Prologue Home", SnapshotManager.instance.currentSnapshot.name);
    }

    [Fact]
    public void B3_ClearFileEmptiesTheSlot()
    {
        using var game = new TestGame();
        var host = PlayToPrologueHome(game);
        Run(host, "press Start", "hold VerticalLUI 0.3 -1", "press AUI", "wait 5", "hold VerticalLUI 0.3 -1", "press AUI", "wait 0.5");
        // Three steps down in the slot list reach ClearFile1.
        Run(host, "hold VerticalLUI 0.3 -1", "hold VerticalLUI 0.3 -1", "hold VerticalLUI 0.3 -1");
        Assert.Equal("ClearFile1", Selected.name);
        Run(host, "press AUI", "wait 0.5");
        Assert.Equal("FILE 1 (0%)", Label("File1"));
        // Clearing the slot in use puts the game back into new-game state.
        Assert.True(ProgressLoaderSaver.isNewGame);
    }

    [Fact]
    public void B3_EraseAllDataInTheSettingsEmptiesTheFiles()
    {
        using var game = new TestGame();
        var host = PlayToPrologueHome(game);
        Run(host, "press Start", "hold VerticalLUI 0.3 -1", "press AUI", "wait 5", "hold VerticalLUI 0.3 -1", "hold VerticalLUI 0.3 -1",
            "hold VerticalLUI 0.3 -1", "press AUI", "wait 0.5", "hold VerticalLUI 0.3 1", "hold VerticalLUI 0.3 1");
        // The route opens settings and moves up to EraseAllData; after it, the slot list shows 0%.
        Assert.Equal("EraseAllData", Selected.name);
        Run(host, "press AUI", "wait 0.5", "press BUI", "wait 2", "hold VerticalLUI 0.3 1", "hold VerticalLUI 0.3 1", "press AUI", "wait 0.5");
        Assert.Equal("FILE 1 (0%)", Label("File1"));
        Assert.True(ProgressLoaderSaver.isNewGame);
    }

    [Fact]
    public void B4_SettingsAreStoredPostedRescaleChangeLanguageAndComeBack()
    {
        using var game = new TestGame();
        var host = game.Boot();
        Language? raised = null;
        // Records the language the event passes, to compare with the choice below.
        SettingsManager.OnNewLanguage += l => raised = l;
        Run(host, "hold VerticalLUI 0.3 -1", "hold VerticalLUI 0.3 -1", "press AUI", "wait 0.5");
        // Each step changes one setting in turn, ending on the Danish language entry.
        Run(host, "hold HorizontalLUI 0.3 -1", "hold HorizontalLUI 0.3 -1", "hold VerticalLUI 0.3 -1", "hold HorizontalLUI 0.3 -1",
            "hold VerticalLUI 0.3 -1", "hold HorizontalLUI 0.3 1", "hold VerticalLUI 0.3 -1", "hold VerticalLUI 0.3 -1");
        Assert.Equal("Dansk", Selected.name);
        Run(host, "press AUI");

        Assert.Equal(0.8f, PlayerPrefsManager.GetFloat("music"), 3);
        Assert.Equal(0.9f, PlayerPrefsManager.GetFloat("effects"), 3);
        // The stored value, the posted RTPCs and the narrator's text scale are checked, so the
        // change must reach all of them.
        Assert.Equal(3f, PlayerPrefsManager.GetFloat("ui_scale"));
        Assert.Equal(0.8f, AkSoundEngine.rtpcs["rtpc_menu_music"], 3);
        Assert.Equal(0.9f, AkSoundEngine.rtpcs["rtpc_menu_sfx"], 3);
        Assert.Equal(1.15f, Narrator.instance.text.transform.localScale.x, 3);
        Assert.Equal(Language.da, raised);
        // Changing language reloads the dialogue, and the menu labels' nodes must exist again.
        Assert.True(DialogueElk.instance.dialogueRunner.NodeExists("Menu_Back")); // the labels' nodes are loaded again
        Run(host, "press BUI", "wait 2");

        // The second boot must read back the stored settings and apply them again.
        Reboot(game);
        Assert.Equal(0.8f, SettingsManager.instance.musicVolume, 3);
        Assert.Equal(0.9f, AkSoundEngine.rtpcs["rtpc_menu_sfx"], 3);
        Assert.Equal(1.15f, Narrator.instance.text.transform.localScale.x, 3);
        Assert.Equal(Language.da, SettingsManager.instance.language);
    }

    [Fact]
    public void B5_SaveFileIsWrittenInTheBinaryLayoutAndReadBackOnTheNextBoot()
    {
        using var game = new TestGame();
        var host = game.Boot();
        Run(host, "press AUI", "wait 0.5", "hold VerticalLUI 0.3 -1", "press AUI", "wait 5"); // new game in file 2
        Assert.True(SceneManager.GetSceneByName("ExplorationBase").isLoaded);

        using (var reader = new BinaryReader(File.OpenRead(Path.Combine(game.dataPath, "Save.elk"))))
        {
            // The file starts with three Int32 counts: int, float and string entries.
            int ints = reader.ReadInt32(), floats = reader.ReadInt32(), strings = reader.ReadInt32();
            // Each int entry is a length-prefixed string key followed by an Int32 value.
            var saved = Enumerable.Range(0, ints).ToDictionary(_ => reader.ReadString(), _ => reader.ReadInt32());
            // Slots are counted from 0, so the second file stores 1.
            Assert.Equal(1, saved["CurrentSaveFile"]);
            Assert.Equal(0, floats + strings);
        }

        Reboot(game);
        Assert.Equal(1, ProgressLoaderSaver.currentSaveFile);
    }

    [Fact]
    public void B6_StartPausesResumeRestoresExitToTitleReloadsIntoTheMenu()
    {
        using var game = new TestGame();
        var host = game.Boot("Prologue");
        Run(host, "press Start");
        // Pausing stops time: timeScale is 0 and Time.time does not advance through the one-second
        // wait.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("pause_all", AkSoundEngine.posted);
        Assert.True(IsOn("PauseCanvas"));
        Assert.Equal("Resume", Selected.name);
        // Outside a showcase build the Restart item is hidden.
        Assert.False(GameObject.Find("PauseCanvas").transform.Find("Content/MenuArea/Restart").gameObject.activeSelf);
        float time = Time.time;
        Run(host, "wait 1");
        Assert.Equal(time, Time.time);

        Run(host, "press AUI");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(IsOn("PauseCanvas"));

        // One step down from Resume is exit to title.
        Run(host, "press Start", "hold VerticalLUI 0.3 -1", "press AUI", "wait 5");
        Assert.True(SceneManager.GetSceneByName("Main Menu").isLoaded);
        Assert.False(SceneManager.GetSceneByName("ExplorationBase").isLoaded);
        Assert.Equal("NEW GAME", Label("NewGame"));
        Run(host, "press Start");
        Assert.False(Pause.instance.isPaused); // no pause on the title
    }

    [Fact]
    public void B6_RestartShowsInShowcaseBuildsAndReloadsTheSnapshot()
    {
        using var game = new TestGame();
        // Set before the boot and cleared in finally, so later tests do not boot as a showcase.
        Environment.SetEnvironmentVariable("GAME_SHOWCASE", "1");
        try
        {
            var host = game.Boot("Prologue Road");
            // In a showcase build Restart is shown just below Resume.
            Run(host, "press A", "wait 4", "press Start", "hold VerticalLUI 0.3 -1");
            Assert.Equal("Restart", Selected.name);
            Run(host, "press AUI", "wait 4");
            Assert.Equal("Prologue Road", SnapshotManager.instance.currentSnapshot.name);
            Assert.Equal("The road home is long.", Narrator.instance.text.text); // its program is added again after the reload
            Assert.True(Narrator.instance.canvas.enabled);

            Run(host, "press A", "wait 4", "press Start", "hold VerticalLUI 0.3 1", "press AUI", "wait 5"); // exit to title
            Assert.True(SceneManager.GetSceneByName("Main Menu").isLoaded);
            // A showcase build hides the title's Exit.
            Assert.False(GameObject.Find("MainSubMenu").transform.Find("Content/Exit").gameObject.activeSelf);
        }
        finally { Environment.SetEnvironmentVariable("GAME_SHOWCASE", null); }
    }

    [Fact]
    public void B6_AfterExitToTitleTheFirstStartPausesTheNewGame()
    {
        using var game = new TestGame();
        var host = game.Boot("Prologue");
        // Exits to the title, then starts a new game through the menus.
        Run(host, "press Start", "hold VerticalLUI 0.3 -1", "press AUI", "wait 5", "press AUI", "wait 0.5", "press AUI", "wait 5");
        Assert.True(SceneManager.GetSceneByName("ExplorationBase").isLoaded);
        // The first Start after that must pause the new game.
        Run(host, "press Start");
        Assert.True(Pause.instance.isPaused);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void B6_TheMenusSlidersLetGoOfThePauseWhenTheMenuUnloads()
    {
        using var game = new TestGame();
        var host = game.Boot();
        // Opening the settings and going back makes the menu's sliders exist.
        Run(host, "hold VerticalLUI 0.3 -1", "hold VerticalLUI 0.3 -1", "press AUI", "wait 0.5", "press BUI", "wait 0.5"); // the settings' sliders shown
        // Starting a game this way unloads the title scene entirely.
        Run(host, "hold VerticalLUI 0.3 1", "hold VerticalLUI 0.3 1", "press AUI", "wait 0.5", "press AUI", "wait 6");
        Assert.False(SceneManager.GetSceneByName("Main Menu").IsValid());
        Run(host, "press Start");
        Assert.True(Pause.instance.isPaused);
        // Reads Pause's non-public static OnPause delegate by reflection.
        var onPause = (Action)typeof(Pause).GetField("OnPause", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        // No handler left on it may belong to a slider from the unloaded menu.
        Assert.DoesNotContain(onPause.GetInvocationList(), d => d.Target is CustomSlider);
    }
}
