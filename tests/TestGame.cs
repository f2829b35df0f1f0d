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
    }

    public void Dispose()
    {
        Engine.Reset();
        LockManager.Clear();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
