/*
 * Plays both party mini-games from start to end using only simulated controller input. Each test
 * boots the Party snapshot, picks a game through its dialogue and waits for that game's scene. The
 * test then finds the game's objects with FindObjectOfType. Most card-game tests first reach into
 * the manager to fix the counter, card values or lives, then press A once so that a single play
 * shows one rule. OnScreen matches a line shown by the host that ends with ": " and the text,
 * whoever the speaker is.
 */
using System;
using System.Linq;
using MiniGames.Afterlives;
using MiniGames.Stack;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Jobs M7 (the card stack game) and M18 (building afterlives), launched from the Party snapshot's dialogue, and the
/// rules they rest on.
/// </summary>
public class PartyTests
{
    static bool OnScreen(string text) => Host.GameHost.Screen().Any(l => l.EndsWith(": " + text));
    static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;
    static Yarn.Value Variable(string name) => VariableStorageElk.instance.GetValue(name);

    /// <summary>
    /// Fails the test if the simulated press is refused, then lets the game run for thenSeconds.
    /// </summary>
    static void Press(string action, float thenSeconds = 0.1f)
    {
        Assert.True(Rewired.ReInput.Simulate.Press(action));
        Engine.RunSeconds(thenSeconds);
    }

    static void Hold(string axis, float value, float seconds)
    {
        // Converts seconds to whole frames; for example, with a FrameTime of 1/60, 0.1 s rounds to
        // 6 frames.
        int frames = (int)Math.Round(seconds / Engine.FrameTime);
        Assert.True(Rewired.ReInput.Simulate.Hold(axis, value, frames));
        // One extra frame lets the last held frame be processed before the caller goes on.
        Engine.RunFrames(frames + 1);
    }

    /// <summary>Boots into the party, picks the game's option (Fire1 or Fire2) and waits until its scene runs.</summary>
    static void Launch(TestGame game, int option, string scene)
    {
        game.Boot("Party");
        Choose(option, scene);
    }

    static void Choose(int option, string scene)
    {
        Assert.True(Engine.RunUntil(() => OnScreen("What shall we play?"), 10));
        // Presses A at most three times to get past earlier lines, until the first game's option
        // is shown.
        for (int i = 0; i < 3 && !OnScreen("The Gelk stack!"); i++) Press("A", 1);
        // Option 1 is pressed as Fire1 and option 2 as Fire2.
        Press("Fire" + option, 1);
        // Presses A up to three more times for the lines after the choice, stopping once the scene
        // loads.
        for (int i = 0; i < 3 && !Loaded(scene); i++) Press("A", 1);
        Assert.True(Engine.RunUntil(() => Loaded(scene), 10));
    }

    // ---- M7: the card stack game ----------------------------------------------------------------

    static StackGameManager Stack => UnityEngine.Object.FindObjectOfType<StackGameManager>();

    /// <summary>Launches the card game and reads the rules through (the tutorial: a press of A per page).</summary>
    static StackGameManager StartStack(TestGame game)
    {
        // Option 1 is the card game, in scene GelkStack.
        Launch(game, 1, "GelkStack");
        Assert.True(Engine.RunUntil(() => OnScreen("Everyone holds four cards."), 15));
        // The tutorial has six pages, with one A press each.
        for (int i = 0; i < 6; i++) Press("A", 1);
        // The dialogue must have ended here, so that the next A plays a card.
        Assert.False(DialogueElk.instance.dialogueRunner.isDialogueRunning);
        return Stack;
    }

    [Fact]
    public void M7_StackGameDealsTeachesPlaysAndEndsIntoAfterGelkStack()
    {
        using var game = new TestGame();
        var manager = StartStack(game);
        // The player's hand is kept apart from handBehaviours, which holds the other players.
        var player = manager.playerHand;
        Assert.Equal(4, player.hand.Count);
        Assert.All(manager.handBehaviours, h => Assert.Equal(4, h.hand.Count));

        // Holding right for 0.1 s moves the selection from card 0 to card 1; the pause that
        // follows lets it settle.
        Hold("HorizontalL", 1, 0.1f);
        Engine.RunSeconds(0.3f);
        var chosen = player.hand[1];
        Press("A", 1);
        // The played card is the first on the pile, the counter equals its value, and the score
        // text shows that number.
        Assert.Same(chosen, manager.gelkStack.stack[0]);
        Assert.Equal(chosen.card.value, manager.gelkStackCounter);
        Assert.Equal(chosen.card.value.ToString(), manager.scoreTracker.text.text);

        // Played on to the end: A at each of Frigg's turns.
        for (int i = 0; i < 400 && Loaded("GelkStack"); i++) Press("A", 1);
        // The loop must have stopped because the scene unloaded, not because it hit the 400-press
        // cap.
        Assert.False(Loaded("GelkStack"));
        bool won = !player.lost;
        // A win means every other hand has lost; a loss means the player has no lives left.
        Assert.True(won ? manager.handBehaviours.All(h => h.lost) : player.lives == 0);
        // The result is passed on to the dialogue through $_gelkStackWin.
        Assert.Equal(won, Variable("$_gelkStackWin").AsBool);
        Assert.True(Engine.RunUntil(() => OnScreen(won ? "Frigg wins the Gelk stack!" : "Frigg lost the Gelk stack."), 10));
    }

    [Fact]
    public void M7_OnceTheRulesAreKnownTheGameStartsWithoutThem()
    {
        using var game = new TestGame();
        game.Boot("Party");
        // The variable is set after booting but before choosing, so this launch finds the rules
        // already known and skips the tutorial.
        VariableStorageElk.instance.SetValue("$_playedBefore", true);
        Choose(1, "GelkStack");
        // Waits until the deal reaches both the player and the third of the others.
        Assert.True(Engine.RunUntil(() => Stack.playerHand.hand.Count == 4 && Stack.handBehaviours[2].hand.Count == 4, 15));
        Engine.RunSeconds(0.5f);
        Press("A", 0.6f);
        Assert.False(OnScreen("Everyone holds four cards."));
        // Each played card lands on the pile at its place: one shift step per card below it.
        var pile = Stack.gelkStack;
        // The first card sits exactly on the pile's position, within 0.001.
        Assert.True((Assert.Single(pile.stack).transform.position - pile.transform.position).magnitude < 0.001f);
        Assert.True(Engine.RunUntil(() => pile.stack.Count == 2, 5));
        Engine.RunSeconds(0.6f);
        // Once another player has played the second card, it sits one cardShiftedFactor from the
        // pile, because one card lies below it.
        Assert.True((pile.stack[1].transform.position - pile.transform.position - pile.cardShiftedFactor).magnitude < 0.001f);
    }

    [Fact]
    public void M7_GoingOverTheLimitCostsALifeClearsThePileAndFriggPlaysAgain()
    {
        using var game = new TestGame();
        var manager = StartStack(game);
        var player = manager.playerHand;
        // A non-skip 4 on a counter of 9 makes 13, which takes the pile over the limit.
        manager.gelkStackCounter = 9;
        player.hand[0].card = new StackCardClass(4, false);
        Press("A", 0.6f);
        Assert.Equal(2, player.lives);
        // The third life icon, at index 2, shows the torn sprite when lives fall from 3 to 2.
        Assert.Equal("gelkStack_life_torn", player.visualLives[2].GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(OnScreen("Oops!"));
        // Going over clears the pile and sets the counter back to 0.
        Assert.True(Engine.RunUntil(() => manager.gelkStack.stack.Count == 0 && manager.gelkStackCounter == 0, 5));

        // A fresh hand, and Frigg opens the new pile before any of the others plays.
        Assert.True(Engine.RunUntil(() => player.hand.Count == 4, 5));
        Engine.RunSeconds(0.3f);
        var opener = player.hand[0];
        Press("A", 0.6f);
        // The new pile holds only the opener, while the others still hold four cards each, so
        // Frigg played first.
        Assert.Equal(new[] { opener }, manager.gelkStack.stack);
        Assert.All(manager.handBehaviours, h => Assert.Equal(4, h.hand.Count));
    }

    [Fact]
    public void M7_ASkipCardOverTheLimitCostsNothing()
    {
        using var game = new TestGame();
        var manager = StartStack(game);
        manager.gelkStackCounter = 10;
        // A skip card of value 1 takes the counter from 10 to 11, yet lives stay at 3 after a
        // second.
        manager.playerHand.hand[0].card = new StackCardClass(1, true);
        Press("A", 0.6f);
        Assert.Equal(11, manager.gelkStackCounter);
        Engine.RunSeconds(1);
        Assert.Equal(3, manager.playerHand.lives);
    }

    [Fact]
    public void M7_FriggWinsWhenTheLastOtherPlayerDropsOut()
    {
        using var game = new TestGame();
        var manager = StartStack(game);
        var last = manager.handBehaviours[2];
        // Two of the others are marked out directly, so only the last one can still play.
        manager.handBehaviours[0].lost = manager.handBehaviours[1].lost = true;
        last.lives = 1;
        foreach (var card in last.hand) card.card = new StackCardClass(4, false);
        manager.gelkStackCounter = 9;
        // Frigg's skip 0 leaves the counter at 9, so the last player, holding only 4s, must reach
        // 13 and lose its one life.
        manager.playerHand.hand[0].card = new StackCardClass(0, true);
        Press("A");
        Assert.True(Engine.RunUntil(() => OnScreen("I won!"), 15));
        Assert.True(last.lost);
        Assert.True(Engine.RunUntil(() => !Loaded("GelkStack"), 15));
        Assert.True(Variable("$_gelkStackWin").AsBool);
        Assert.True(Engine.RunUntil(() => OnScreen("Frigg wins the Gelk stack!"), 10));
    }

    [Fact]
    public void M7_FriggLosesAtNoLivesAndTheOnlyOtherLeftWins()
    {
        using var game = new TestGame();
        var manager = StartStack(game);
        manager.handBehaviours[0].lost = manager.handBehaviours[1].lost = true;
        // With one life, Frigg's 4 on 9 goes over, so Frigg drops out and the only other player
        // left wins.
        manager.playerHand.lives = 1;
        manager.gelkStackCounter = 9;
        manager.playerHand.hand[0].card = new StackCardClass(4, false);
        Press("A");
        Assert.True(Engine.RunUntil(() => OnScreen("I win!"), 15));
        Assert.True(manager.playerHand.lost);
        Assert.True(Engine.RunUntil(() => !Loaded("GelkStack"), 15));
        Assert.False(Variable("$_gelkStackWin").AsBool);
        Assert.True(Engine.RunUntil(() => OnScreen("Frigg lost the Gelk stack."), 10));
    }

    // ---- M18: building afterlives ----------------------------------------------------------------

    static AfterHand Hand => UnityEngine.Object.FindObjectOfType<AfterHand>();
    static Afterlives Builder => UnityEngine.Object.FindObjectOfType<Afterlives>();
    /// <summary>
    /// Keeps only blocks placed on the board: not static ones, not unparented ones, and not those
    /// under Palette.
    /// </summary>
    static AfterBlock[] Placed => UnityEngine.Object.FindObjectsOfType<AfterBlock>()
        .Where(b => !b.staticBlock && b.transform.parent != null && b.transform.parent.name != "Palette").ToArray();

    /// <summary>Puts the hand at a spot of the board (the build area spans x -5.5..5.5; the palette and buttons are at its corners) and presses A.</summary>
    static void ClickAt(float x, float y)
    {
        // Moves the hand straight to the spot instead of steering it; the two frames let the hand
        // take the new position before A.
        Hand.transform.localPosition = new Vector3(x, y);
        Engine.RunFrames(2);
        Press("A", 1);
    }

    [Fact]
    public void M18_BlocksArePlacedFallAndStickAndTheBellEndsIt()
    {
        using var game = new TestGame();
        Launch(game, 2, "Afterlives");
        // Holding left and then up for a second each reaches the palette corner; A picks a block
        // there.
        Hold("HorizontalL", -1, 1);
        Hold("VerticalL", 1, 1);
        Press("A", 0.5f);
        Hold("HorizontalL", 1, 0.3f);
        // Six presses place six blocks at one x.
        for (int i = 0; i < 6; i++) Press("A", 1);
        Assert.Equal(6, Builder.blockCount);
        Assert.All(Placed, b => Assert.True(b.blockStuck));
        // The heights rise by one unit each, from -3 to 2, so each block fell onto the one below
        // and stuck there.
        Assert.Equal(new[] { -3f, -2f, -1f, 0f, 1f, 2f }, Placed.Select(b => b.transform.position.y).OrderBy(y => y));
        Assert.True(Engine.RunUntil(() => OnScreen("Ring the bell when you are done."), 5));

        // Two seconds of holding right brings the hand to the bell, and A rings it.
        Hold("HorizontalL", 1, 2);
        Press("A");
        Assert.True(Engine.RunUntil(() => !Loaded("Afterlives"), 10));
        Assert.True(Variable("$_didPlayAfterlives").AsBool);
        Assert.True(Engine.RunUntil(() => OnScreen("What a fine afterlife you built."), 10));
    }

    [Fact]
    public void M18_ABlockLandingOnASlantedOneBreaks()
    {
        using var game = new TestGame();
        Launch(game, 2, "Afterlives");
        // The entry picked at (-8, -4) gives the block that ends up slanted, and it is dropped at
        // x 2.
        ClickAt(-8, -4);
        ClickAt(2, 4);
        ClickAt(-8, 4);
        // A second block dropped on the same spot lands on the slanted one and breaks: the destroy
        // sound is posted and the count stays at 1.
        ClickAt(2, 4);
        Assert.Contains("afterlives_destroyBlock", AkSoundEngine.posted);
        Assert.Equal(1, Builder.blockCount);
        Engine.RunSeconds(3);
        Assert.True(Assert.Single(Placed).slanted);
    }

    [Fact]
    public void M18_BlocksRestingOnABulldozedOneFallAndStickAgain()
    {
        using var game = new TestGame();
        Launch(game, 2, "Afterlives");
        ClickAt(-8, 4);
        ClickAt(0, 4);
        // Two clicks at the same spot place two blocks, one on top of the other, from a single
        // palette pick.
        ClickAt(0, 4);
        var upper = Placed.OrderBy(b => b.transform.position.y).Last();
        // The entry at (8, -4) is picked, and the click at height -3 hits the lower block, leaving
        // only the upper one.
        ClickAt(8, -4);
        ClickAt(0, -3);
        Engine.RunSeconds(3);
        Assert.Same(upper, Assert.Single(Placed));
        Assert.True(upper.blockStuck);
        // The upper block falls into the freed place at -3 and sticks there again.
        Assert.Equal(-3f, upper.transform.position.y, 3);
        Assert.Equal(1, Builder.blockCount);
    }
}
