using System;
using System.Linq;
using Host;
using MiniGames.DecorationGame;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Job M15: decorating Frigg's home, from its snapshot, and the rules the spots and their overlays rest on.</summary>
public class DecorationTests
{
    static NpcCharacter Player => PlayerCharacterManager.instance.currentPlayerCharacter;
    static bool OnScreen(string line) => GameHost.Screen().Any(l => l.EndsWith(line));
    static float Variable(string name) => DialogueElk.instance.dialogueRunner.variableStorage.GetValue("$" + name).AsNumber;

    /// <summary>Shows the line, then presses A until it is gone.</summary>
    static void Line(string text)
    {
        Assert.True(Engine.RunUntil(() => OnScreen("SpeechBubbleNormal/Text: " + text), 5));
        for (int i = 0; i < 10 && OnScreen("SpeechBubbleNormal/Text: " + text); i++)
        {
            Engine.RunSeconds(1f);
            Press("A");
        }
        Assert.False(OnScreen("SpeechBubbleNormal/Text: " + text));
    }

    /// <summary>Walks (3 units a step) to the spot, opens it with A, flicks the stick right (+) or left (-) and chooses.</summary>
    static void Decorate(int steps, int flicks, string chosenLine)
    {
        Hold("HorizontalL", -1, steps * 3 / Player.runSpeed);
        Press("A");
        for (int i = 0; i < Math.Abs(flicks); i++) Hold("HorizontalL", Math.Sign(flicks), 0.3f);
        Press("A");
        Line(chosenLine);
    }

    [Fact]
    public void M15_EachSpotChoosesAVariantAndTheEndOpensTheDoorToTheDecoratedHome()
    {
        using var game = new TestGame();
        game.Boot("Decorating");
        Line("My own home at last. Let's start with the floor.");

        Decorate(1, 1, "The blue rug. Calm.");
        Assert.Equal(1, Variable("rug"));
        Assert.True(OnScreen("Home/rug/BlueRug: BlueRug"));
        Decorate(1, -1, "The old lantern.");
        Decorate(1, 0, "A vase with dried flowers.");
        Assert.Null(GotoManager.instance.currentGoto);
        Assert.False(GameObject.Find("HomeDoorInside").GetComponent<SimpleI>().interactable);
        Decorate(1, 2, "Mum's picture.");

        Assert.True(Engine.RunUntil(() => OnScreen("Text: There. Now it feels like home."), 3));
        Assert.Equal("SueHouse", GotoManager.instance.currentGoto.name);
        Line("There. Now it feels like home.");
        Line("I should go and show Sue.");
        Hold("HorizontalL", 1, 15 / Player.runSpeed);
        Press("A");
        Line("Off to Sue's.");
        Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "Decorated" && !SnapshotManager.isWorking, 10));
        Assert.True(Engine.RunUntil(() => OnScreen("Text: Home again. Everything where I put it."), 5));
        var things = GameHost.Screen().Where(l => l.StartsWith("sprite Home/")).ToArray();
        Assert.Equal(new[] { "sprite Home/rug/BlueRug: BlueRug", "sprite Home/lamp/Lantern: Lantern", "sprite Home/drawer/Vase: Vase", "sprite Home/picture/MumPicture: MumPicture" }, things);
    }

    /// <summary>
    /// Only the first spot is out until it is used; the A that opens an overlay does not choose; while it is open the
    /// stick cycles the things (only the arrow of that way punches) and does not walk.
    /// </summary>
    [Fact]
    public void FirstSpotComesAloneAndAnOpenOverlayTakesTheStickFromWalking()
    {
        using var game = new TestGame();
        game.Boot("Decorating");
        Line("My own home at last. Let's start with the floor.");
        Hold("HorizontalL", -1, 6 / Player.runSpeed);
        Press("A");
        Assert.Null(GameObject.Find("lampSpot"));
        Assert.False(LockManager.CheckLock(LockManager.LockType.NoMove));

        Hold("HorizontalL", 1, 3 / Player.runSpeed);
        Press("A");
        var overlay = GameObject.Find("rugInterface").GetComponent<ThingSwitchInterface>();
        Engine.RunFrames(3);
        Assert.False(overlay.hasChosen);
        var x = Player.transform.position.x;
        Rewired.ReInput.Simulate.Hold("HorizontalL", -1, 12);
        Engine.RunFrames(4);
        Assert.Equal(2, overlay.currentDecorationThingIndex);
        Assert.NotEqual(1f, Mathf.Abs(overlay.transform.Find("Panel/ArrowLeft").localScale.y), 2);
        Assert.Equal(1f, overlay.transform.Find("Panel/ArrowRight").localScale.y, 3);
        Engine.RunFrames(10);
        Assert.Equal(x, Player.transform.position.x, 3);
    }
}
