using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test's game: its own data folder, a reset engine, the host's assets, and the game's own static
/// registries cleared.
/// </summary>
public sealed class TestGame : IDisposable
{
    public readonly string dataPath;

    public TestGame()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("GAME_DATA", dataPath);
        Engine.Reset();
        HostAssets.Register();
        LockManager.Clear();
        // The game's statics that a new process starts without.
        ProgressLoaderSaver.progress = new ProgressLoaderSaver.Progress();
        ProgressLoaderSaver.progresses = new[] { new ProgressLoaderSaver.Progress(), new ProgressLoaderSaver.Progress(), new ProgressLoaderSaver.Progress() };
        ProgressLoaderSaver.isNewGame = true;
        ProgressLoaderSaver.currentSaveFile = 0;
    }

    /// <summary>Boots the game through the host straight into the named snapshot (or to the menu) and waits until it has loaded.</summary>
    public Host.GameHost Boot(string snapshot = null, float seconds = 15f)
    {
        var host = new Host.GameHost(TextWriter.Null);
        Assert.True(host.Boot(snapshot));
        if (snapshot == null) Engine.RunSeconds(seconds);
        else Assert.True(Engine.RunUntil(() => MySceneManager.instance && MySceneManager.instance.isInitialized && !SnapshotManager.isWorking
            && SnapshotManager.instance.currentSnapshot.name == snapshot, seconds));
        return host;
    }

    /// <summary>Holds a Rewired action (a button, or an axis at the value) for the seconds, as the host's `hold` does.</summary>
    public static void Hold(string action, float value, float seconds)
    {
        int frames = (int)Math.Round(seconds / Engine.FrameTime);
        Assert.True(Rewired.ReInput.Simulate.Hold(action, value, frames));
        Engine.RunFrames(frames + 1);
    }

    /// <summary>Presses a Rewired action for one frame, as the host's `press` does.</summary>
    public static void Press(string action)
    {
        Assert.True(Rewired.ReInput.Simulate.Press(action));
        Engine.RunFrames(2);
    }

    /// <summary>A PlayerPrefsManager with its file handler objects and the save icon, as the boot scene holds them.</summary>
    public static PlayerPrefsManager MakePrefsManager()
    {
        var icon = new GameObject("SaveIcon");
        icon.AddComponent<RectTransform>();
        icon.AddComponent<SaveIcon>();
        var iconImage = new GameObject("Image");
        iconImage.AddComponent<RectTransform>();
        iconImage.AddComponent<UnityEngine.UI.Image>();
        iconImage.transform.SetParent(icon.transform, false);

        var go = new GameObject("PlayerPrefsManager");
        var manager = go.AddComponent<PlayerPrefsManager>();
        manager.fileIoFileHandlerObj = new GameObject("FileIoFileHandler", typeof(FileIoFileHandler));
        manager.playerPrefsFileHandlerObj = new GameObject("PlayerPrefsFileHandler", typeof(PlayerPrefsFileHandler));
        Engine.RunFrames(1);
        return manager;
    }

    /// <summary>Adds a component to an inactive object, lets the caller set its fields, then wakes it.</summary>
    public static T Make<T>(string name, Action<T> setup = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var component = go.AddComponent<T>();
        setup?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    public void Dispose()
    {
        Engine.Reset();
        LockManager.Clear();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
