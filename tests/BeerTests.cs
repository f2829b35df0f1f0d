using System.Linq;
using Host;
using MiniGames.Beer;
using UnityEngine;
using Xunit;
using static Rewired.ReInput.Simulate;

/// <summary>Job M16: pouring beer, and the rules it rests on (the delivery threshold, the order of the ratings).</summary>
public class BeerTests
{
    static Cup Cup => Object.FindObjectOfType<Cup>();
    static bool Says(string text) => GameHost.Screen().Any(l => l.EndsWith("SpeechBubbleNormal/Text: " + text));
    static int Count(string audioEvent) => AkSoundEngine.posted.Count(e => e == audioEvent);

    /// <summary>Boots into the game and waits until the first glass stands under the tap.</summary>
    static void FirstGlass(TestGame game)
    {
        game.Boot("BeerGame");
        Assert.True(Engine.RunUntil(() => Count("bar_beer_glass_in_impact") == 1, 10));
    }

    /// <summary>Tilts the glass fully with the stick and holds A for the given seconds.</summary>
    static void PourTilted(float seconds)
    {
        Hold("VerticalL", 1, 60);
        Engine.RunFrames(60);
        Hold("A", 1, (int)(seconds * 60));
        Engine.RunSeconds(seconds);
    }

    [Fact]
    public void FourOrdersAreRatedThenItEndsAndAdvances()
    {
        using var game = new TestGame();
        FirstGlass(game);
        // While A is held the tap's handle is down and its stream lands on the glass.
        var tap = Object.FindObjectOfType<Tap>();
        Hold("A", 1, 30);
        Engine.RunFrames(20);
        Assert.Equal("beer_handle_down", tap.handleRenderer.sprite.name);
        Assert.True(tap.pourRenderer.enabled);
        Assert.Equal(Cup.transform.position.y + 0.05f, tap.pourTransform2.position.y, 2);
        Engine.RunFrames(30);
        Assert.Equal("beer_handle_up", tap.handleRenderer.sprite.name);
        for (int order = 1; order <= 4; order++)
        {
            PourTilted(8);
            Press("B");
            Assert.True(Engine.RunUntil(() => Count("bar_beer_game_succes") + Count("bar_beer_game_non_succes") == order, 10));
            Assert.True(Engine.RunUntil(() => order == 4 || Count("bar_beer_glass_in_impact") == order + 1, 10));
        }
        Assert.True(Engine.RunUntil(() => Says("Cheers, everyone!"), 10));
        Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "AfterBeer" && !SnapshotManager.isWorking, 20));
        Assert.Contains("bar_beer_game_exit", AkSoundEngine.posted);
    }

    [Fact]
    public void AGlassUnderHalfFullIsNotTakenButHalfFullIs()
    {
        using var game = new TestGame();
        FirstGlass(game);
        // Tilted, beer runs at 0.18 a second: 5 s give 0.9 of the glass's volume of 2, under the half.
        PourTilted(5);
        Press("B");
        Assert.True(Engine.RunUntil(() => Says("That glass is half empty. Pour some more."), 2));
        Assert.False(Cup.isDeliverState);
        Assert.Equal(0, Count("bar_beer_glass_deliver_start"));

        Hold("A", 1, 60);
        Engine.RunSeconds(1);
        Press("B");
        Assert.True(Engine.RunUntil(() => Count("bar_beer_glass_deliver_start") == 1, 2));
    }

    [Fact]
    public void TheLiquidSitsAtTheGlassBottomFrameAfterFrame()
    {
        using var game = new TestGame();
        FirstGlass(game);
        // The pivot sits the cup's padding (0.05) below where the scene put it, upright and tilted alike.
        var liquid = Cup.liquidPosition;
        Engine.RunSeconds(1);
        Assert.Equal(-0.05f, liquid.localPosition.y, 3);
        PourTilted(1);
        Assert.Equal(-0.05f, liquid.localPosition.y, 3);
    }

    [Fact]
    public void TooLittleBeerOutranksTooMuchFoamAndAMatchIsPerfect()
    {
        using var game = new TestGame();
        FirstGlass(game);
        var machine = Object.FindObjectOfType<OrderMachine>();
        var comments = new System.Collections.Generic.List<string>();
        System.Action<OrderMachine.Order, OrderMachine.Rating> rate = (order, rating) => comments.Add(rating.comment);
        OrderMachine.OnDeliver += rate;
        machine.NewOrder(0.15f, 0.8f);
        machine.DeliverBeer(0.4f, 0.5f);
        machine.NewOrder(0.15f, 0.8f);
        machine.DeliverBeer(0.4f, 0.8f);
        machine.NewOrder(0.15f, 0.8f);
        machine.DeliverBeer(0.16f, 0.79f);
        OrderMachine.OnDeliver -= rate;
        Assert.Equal(new[] { "Feedback_Small", "Feedback_Much_Foam", "Feedback_Perfect" }, comments);
    }
}
