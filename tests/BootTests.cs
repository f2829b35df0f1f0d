using System.IO;
using Host;
using UnityEngine;
using Xunit;

/// <summary>Job B1: the game boots from PreScene to the main menu, as the host starts it.</summary>
public class BootTests
{
    [Fact]
    public void BootsToTheMainMenu()
    {
        using var game = new TestGame();
        var host = new GameHost(TextWriter.Null);
        Assert.True(host.Boot(null));
        Engine.RunSeconds(10);

        Assert.True(File.Exists(Path.Combine(game.dataPath, "Save.elk")));
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Persistence").isLoaded);
        var mainMenu = GameObject.Find("MainSubMenu");
        Assert.True(mainMenu.GetComponent<Canvas>().enabled);
        Assert.True(mainMenu.transform.GetChild(0).gameObject.activeSelf);
        Assert.NotNull(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
        Assert.True(Cursor.visible);
        Assert.Contains("menu_music_start", AkSoundEngine.posted);
        Assert.Contains(GameHost.Screen(), line => line.Contains("NEW GAME"));
    }

    [Fact]
    public void UnknownSnapshotNamesTheKnownOnes()
    {
        using var game = new TestGame();
        var output = new StringWriter();
        Assert.False(new GameHost(output).Boot("Nowhere"));
        Assert.Contains("Prologue", output.ToString());
    }
}
