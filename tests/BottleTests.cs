/*
 * Drives the bottle mini-game from the Bottles snapshot and checks the screen dump, the parchment
 * and the posted sound events. StartBottles has to run first in each test: it advances the
 * dialogue until the BottleGame scene is up and the transition is clear. The first test opens a
 * story, scrolls and closes it, then leaves through the village bottle. The second checks that the
 * press that opens a story is not also taken as the press that closes it, and that B leaves only
 * once the story is shut.
 */
using System;
using System.Linq;
using Host;
using MiniGames.BottleGame;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Job M8: the bottle stories, reached from the Bottles snapshot's dialogue, and the rules of opening, closing and leaving.</summary>
public class BottleTests
{
    static ParchmentSystem Parchment => ParchmentSystem.instance;
    static bool Loaded => UnityEngine.SceneManagement.SceneManager.GetSceneByName("BottleGame").isLoaded;
    static bool OnScreen(string line) => GameHost.Screen().Any(l => l.Contains(line));

    /// <summary>Boots the snapshot, reads Frigg's line and waits until the bottle game is up, the hand under the middle bottle.</summary>
    static void StartBottles(TestGame game)
    {
        game.Boot("Bottles");
        Assert.True(Engine.RunUntil(() => OnScreen("Text: Grandpa's shelf of bottles. Each one holds a story."), 5));
        // At most ten A presses half a second apart, so up to five seconds of dialogue; the loop
        // stops as soon as the scene is loaded.
        for (int i = 0; i < 10 && !Loaded; i++)
        {
            Press("A");
            Engine.RunSeconds(0.5f);
        }
        // Parchment used as a bool is Unity's object test: false until the ParchmentSystem
        // instance exists.
        Assert.True(Engine.RunUntil(() => Loaded && Parchment && TransitionCanvas.instance.isCompletelyTransparent, 10));
        Engine.RunSeconds(0.5f);
    }

    [Fact]
    public void BottlesOpenTheirStoriesAndTheGelkEndsIntoAfterBottles()
    {
        using var game = new TestGame();
        StartBottles(game);
        // From the middle bottle, up then left brings the hand to The Fisher.
        Hold("VerticalL", 1, 0.4f);
        Hold("HorizontalL", -1, 0.6f);
        Assert.True(OnScreen("StoryBubble/Title: The Fisher"));

        Press("A");
        Engine.RunSeconds(0.5f);
        Assert.True(Parchment.isActive);
        Assert.True(OnScreen("Parchment/Title: The Fisher"));
        var numbers = GameHost.Screen().Where(l => l.Contains("/Number: ")).Select(l => l.Split(": ")[1]);
        Assert.Equal(new[] { "1/3", "2/3", "3/3" }, numbers);
        // Holding up scrolls the parchment past 700; a second after release it has settled back at
        // 700.
        Hold("VerticalL", 1, 1.5f);
        var parchment = (RectTransform)Parchment.parchment;
        Assert.True(parchment.anchoredPosition.y > 700);
        Engine.RunSeconds(1);
        Assert.Equal(700, parchment.anchoredPosition.y, 0);

        Press("B");
        Assert.True(Engine.RunUntil(() => !Parchment.isActive, 1));
        Assert.True(Loaded);

        // Right then down brings the hand to the bottle that leads back to the village.
        Hold("HorizontalL", 1, 1.6f);
        Hold("VerticalL", -1, 0.2f);
        Assert.True(OnScreen("StoryBubble/Title: Back to the village"));
        Hold("A", 1, 0.2f);
        Assert.Contains("bottlegame_gelk_release", AkSoundEngine.posted);
        Assert.True(Engine.RunUntil(() => !Loaded, 5));
        Assert.True(Engine.RunUntil(() => OnScreen("Text: So many stories on one small shelf."), 3));
        Assert.Equal("Bottles", SnapshotManager.instance.currentSnapshot.name);
    }

    [Fact]
    public void ThePressThatOpensTheStoryDoesNotCloseItAndBLeavesOnlyWhenItIsClosed()
    {
        using var game = new TestGame();
        StartBottles(game);
        // Up alone, from the middle bottle, reaches The Winter Bird.
        Hold("VerticalL", 1, 0.4f);
        Press("A");
        Engine.RunSeconds(0.5f);
        Assert.True(Parchment.isActive);
        Assert.True(OnScreen("Parchment/Title: The Winter Bird"));
        Press("A");
        Assert.True(Engine.RunUntil(() => !Parchment.isActive, 1));
        Assert.False(OnScreen("Parchment/Title: The Winter Bird"));
        Assert.True(Loaded);

        // B is pressed only after the story is closed, and only then is the game left.
        Press("B");
        Assert.True(Engine.RunUntil(() => !Loaded, 5));
        Assert.True(Engine.RunUntil(() => OnScreen("Text: So many stories on one small shelf."), 3));
    }
}
