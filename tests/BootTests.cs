using System;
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

    // B1: a splash lasts as long as its fade curve (three seconds), then the next one shows.
    [Fact]
    public void EachSplashLastsAsLongAsItsCurve()
    {
        using var game = new TestGame();
        Assert.True(new GameHost(TextWriter.Null).Boot(null));
        var publisher = GameObject.Find("SplashScreen_Publisher");
        var studio = GameObject.Find("SplashScreen_Studio").GetComponent<CanvasGroup>();
        Assert.True(Engine.RunUntil(() => publisher.GetComponent<CanvasGroup>().alpha > 0, 3));
        Engine.RunSeconds(3.1f);
        Assert.False(publisher.activeSelf);
        Assert.True(studio.alpha > 0);
    }

    // B3: a start-up with the base and another scene already open loads the objects of every open scene.
    [Fact]
    public void StartUpLoadsTheObjectsOfEveryOpenScene()
    {
        using var game = new TestGame();
        game.Boot();
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("ExplorationBase", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Shore", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        Engine.RunFrames(2);
        MySceneManager.instance.StartUpGame();
        Assert.True(Engine.RunUntil(() => MySceneManager.instance.isInitialized, 15));
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Shore Water").isLoaded); // the shore's own objects load its water
    }

    [Fact]
    public void UnknownSnapshotNamesTheKnownOnes()
    {
        using var game = new TestGame();
        var output = new StringWriter();
        Assert.False(new GameHost(output).Boot("Nowhere"));
        Assert.Contains("Prologue", output.ToString());
    }

    // B5: a sprite key the save never held reads back as the caller's default.
    [Fact]
    public void SpriteNeverSavedReadsBackAsTheDefault()
    {
        using var game = new TestGame();
        var manager = TestGame.MakePrefsManager();
        manager.InitializeAndLoad();
        var fallback = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4);

        Assert.Same(fallback, PlayerPrefsManager.GetSprite("Creation_Nobody", fallback));
    }

    // B12: GAME_LOAD=saveFile boots past the menu straight into the current save file's snapshot.
    [Fact]
    public void SaveFileLoadBootsIntoTheSavedSnapshot()
    {
        using var game = new TestGame();
        var host = game.Boot();
        foreach (var command in new[] { "press AUI", "wait 0.5", "press AUI", "wait 5", "key Alpha9", "wait 5", "key LeftAlt+S", "wait 3" })
            host.Execute(command); // a new game in file 1, one step on, a save point
        LockManager.Clear();
        Environment.SetEnvironmentVariable("GAME_LOAD", "saveFile");
        try
        {
            game.Boot();
            Assert.Equal("Prologue Road", SnapshotManager.instance.currentSnapshot.name);
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Main Menu").isLoaded);
        }
        finally { Environment.SetEnvironmentVariable("GAME_LOAD", null); }
    }

    // B12: GAME_LOAD=freeroam boots into the free-roam timeline's world, where the player walks.
    [Fact]
    public void FreeroamLoadBootsIntoTheVillageToWalk()
    {
        using var game = new TestGame();
        Environment.SetEnvironmentVariable("GAME_LOAD", "freeroam");
        try
        {
            game.Boot();
            Assert.Equal("Freeroam", SnapshotManager.instance.currentSnapshot.name);
            var player = PlayerCharacterManager.instance.currentPlayerCharacter.transform;
            float x = player.position.x;
            TestGame.Hold("HorizontalL", 1, 1);
            Assert.True(player.position.x > x + 1);
        }
        finally { Environment.SetEnvironmentVariable("GAME_LOAD", null); }
    }
}
