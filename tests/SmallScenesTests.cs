/*
 * Boots the Friggbook snapshot, whose dialogue loads the computer scene and later the pinball
 * scene. B closes the computer, and confirming the next line loads pinball, which any button then
 * unloads. The lock flags are checked at each stage.
 */
using System.Linq;
using Host;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs M22 (the computer) and M21 (pinball), from the Friggbook snapshot: its dialogue loads one, then the other.</summary>
public class SmallScenesTests
{
    static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;
    static bool Shows(string text) => GameHost.Screen().Any(l => l.EndsWith(": " + text));

    /// <summary>Waits until the line is shown in full, then confirms it with A.</summary>
    static void Confirm(string line)
    {
        // Waiting for the continue prompt as well as the text makes the A press land on a line
        // that is fully shown.
        Assert.True(Engine.RunUntil(() => Shows(line) && GameHost.Screen().Any(l => l.Contains("ContinuePrompt")), 5));
        ReInput.Simulate.Press("A");
    }

    /// <summary>Boots into Friggbook and confirms its line, which opens the computer.</summary>
    static void OpenComputer(TestGame game)
    {
        game.Boot("Friggbook");
        Confirm("Time to check Friggbook.");
        Assert.True(Engine.RunUntil(() => Loaded("Computer"), 5));
        // One second lets the computer scene settle before the test reads its locks or objects.
        Engine.RunSeconds(1);
    }

    [Fact]
    public void BCollapsesTheComputerUnloadsItAndStartsTheClosingDialogue()
    {
        using var game = new TestGame();
        OpenComputer(game);
        // With the computer open, player control is locked but menu control is not.
        Assert.True(LockManager.CheckLock(LockManager.LockType.playerControl));
        Assert.False(LockManager.CheckLock(LockManager.LockType.menuControl));
        var os = GameObject.Find("OS").transform;
        ReInput.Simulate.Press("B");
        // B first shrinks OS to a height scale of 0 within a second while the scene is still
        // loaded; the unload follows within 3 s.
        Assert.True(Engine.RunUntil(() => os.localScale.y == 0, 1));
        Assert.True(Loaded("Computer"));
        Assert.True(Engine.RunUntil(() => !Loaded("Computer"), 3));
        Assert.True(Engine.RunUntil(() => Shows("Enough Friggbook. One game of pinball!"), 3));
    }

    [Fact]
    public void PinballLocksEverythingUntilAnyButtonUnloadsIt()
    {
        using var game = new TestGame();
        OpenComputer(game);
        ReInput.Simulate.Press("B");
        Confirm("Enough Friggbook. One game of pinball!");
        Assert.True(Engine.RunUntil(() => Loaded("Pinball"), 5));
        Engine.RunSeconds(1);
        Assert.True(Loaded("Pinball"));
        // Pinball also locks menu control.
        Assert.True(LockManager.CheckLock(LockManager.LockType.menuControl));
        // Y is used here as any button.
        ReInput.Simulate.Press("Y");
        Assert.True(Engine.RunUntil(() => !Loaded("Pinball"), 2));
        // After pinball unloads, both menu control and player control are free again.
        Assert.False(LockManager.CheckLock(LockManager.LockType.menuControl));
        Assert.False(LockManager.CheckLock(LockManager.LockType.playerControl));
    }
}
