using System;
using System.IO;
using System.Linq;
using Host;
using MiniGames.Faces;
using UnityEngine;
using Xunit;

/// <summary>Job M17: the faces on the balloon, from its snapshot: stickers, the seal, the dad and mom faces saved and shown in the cave.</summary>
public class FacesTests
{
    static FacesHand Hand => UnityEngine.Object.FindObjectOfType<FacesHand>();
    static bool OnScreen(string text) => GameHost.Screen().Any(l => l.EndsWith("SpeechBubbleNormal/Text: " + text));
    static string FacePath(int n) => Application.dataPath + "/../Saves/Face_" + n.ToString("0000") + ".png";

    /// <summary>Holds the stick along one axis for as long as the hand takes to go the distance.</summary>
    static void Stick(string axis, float distance)
    {
        int frames = (int)Math.Round(Math.Abs(distance) / Hand.speed / Engine.FrameTime);
        if (frames == 0) return;
        Assert.True(Rewired.ReInput.Simulate.Hold(axis, Math.Sign(distance), frames));
        Engine.RunFrames(frames + 1);
    }

    static void HandTo(float x, float y)
    {
        Stick("HorizontalL", x - Hand.transform.position.x);
        Stick("VerticalL", y - Hand.transform.position.y);
    }

    static void PressA()
    {
        Rewired.ReInput.Simulate.Press("A", 1);
        Engine.RunFrames(2);
    }

    /// <summary>Picks up the top sticker of a left stack (of four; the bottom one by default) and puts it down at (x, 0.5), on the balloon by default.</summary>
    static void PlaceSticker(float x = -1, float stackY = -3)
    {
        HandTo(-6.5f, stackY);
        PressA();
        HandTo(x, 0.5f);
        PressA();
    }

    static void PokeSeal()
    {
        HandTo(6.5f, -3);
        PressA();
    }

    static void Delete(params int[] faces)
    {
        foreach (var n in faces) if (File.Exists(FacePath(n))) File.Delete(FacePath(n));
    }

    [Fact]
    public void StickersAndTheSealSaveDadAndMomFacesThatTheCaveShows()
    {
        using var game = new TestGame();
        game.Boot("Faces");
        int n = PlayerPrefsManager.GetInt("ImageNum", 0);
        try
        {
            var balloon = FacesBalloon.instance.transform;
            var start = balloon.localPosition;
            for (int i = 0; i < 4; i++) PlaceSticker();
            Assert.Equal(4, FacesBalloon.instance.stickerCount);
            Assert.True(Engine.RunUntil(() => OnScreen("That looks like Dad! Poke the seal to keep his face."), 8));

            PokeSeal();
            Assert.True(Engine.RunUntil(() => File.Exists(FacePath(n)), 1));
            Assert.NotNull(CreationsManager.instance.Get("dad"));
            Assert.True(Engine.RunUntil(() => OnScreen("Now Mom's face. Poke the seal when she is done."), 8));
            Assert.Contains("and_cave_paper_balloon_fly_out", AkSoundEngine.posted);
            Assert.Equal(start, balloon.localPosition);
            Assert.Equal(0, FacesBalloon.instance.stickerCount);

            PlaceSticker(stackY: -1);
            PokeSeal();
            Assert.True(Engine.RunUntil(() => File.Exists(FacePath(n + 1)), 1));
            Assert.Equal(n + 2, PlayerPrefsManager.GetInt("ImageNum", 0));
            Assert.True(Engine.RunUntil(() => OnScreen("Dad and Mom fly off on the balloon."), 8));
            Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "AfterFaces" && !SnapshotManager.isWorking, 10));
            var drawings = UnityEngine.Object.FindObjectsOfType<CaveDrawing>().Select(d => d.GetComponent<SpriteRenderer>().sprite).ToArray();
            Assert.Contains(CreationsManager.instance.Get("dad"), drawings);
            Assert.Contains(CreationsManager.instance.Get("mom"), drawings);
        }
        finally { Delete(n, n + 1); }
    }

    [Fact]
    public void AHeldStickerStopsWithTheHandAtTheEdge()
    {
        using var game = new TestGame();
        game.Boot("Faces");
        HandTo(-6.5f, -3);
        PressA();
        var sticker = UnityEngine.Object.FindObjectsOfType<FacesSticker>().Single(s => s.pickedUp).transform;
        var offset = sticker.position - Hand.transform.position;
        // Pushed 3 units left from x = -6.5, the hand stops at its limit of -8.5.
        Stick("HorizontalL", -3);
        Assert.Equal(-8.5f, Hand.transform.position.x, 3);
        Assert.True((sticker.position - Hand.transform.position - offset).magnitude < 0.01f);
    }

    [Fact]
    public void TheSealDoesNothingUntilMoreThanThreeStickersAreOnTheBalloon()
    {
        using var game = new TestGame();
        game.Boot("Faces");
        int n = PlayerPrefsManager.GetInt("ImageNum", 0);
        try
        {
            for (int i = 0; i < 3; i++) PlaceSticker();
            // Dropped beside the balloon, a sticker goes back to the loose ones and does not count.
            PlaceSticker(-4.5f);
            Assert.Equal(3, FacesBalloon.instance.stickerCount);
            PokeSeal();
            Engine.RunSeconds(1);
            Assert.False(OnScreen("That looks like Dad! Poke the seal to keep his face."));
            Assert.Null(CreationsManager.instance.Get("dad"));

            // The earlier poke is not remembered: the fourth sticker asks for a new one.
            PlaceSticker(stackY: -1);
            Assert.True(Engine.RunUntil(() => OnScreen("That looks like Dad! Poke the seal to keep his face."), 8));
            Engine.RunSeconds(1);
            Assert.Null(CreationsManager.instance.Get("dad"));
            Assert.False(File.Exists(FacePath(n)));
        }
        finally { Delete(n); }
    }

    [Fact]
    public void TheImageNumberGoesOnAfterARestartSoNoFaceIsOverwritten()
    {
        using var game = new TestGame();
        game.Boot("Faces");
        int n = PlayerPrefsManager.GetInt("ImageNum", 0);
        try
        {
            // The developer skip saves both faces at once.
            Input.HoldKey(KeyCode.Delete, 1);
            Assert.True(Engine.RunUntil(() => SnapshotManager.instance.currentSnapshot.name == "AfterFaces" && !SnapshotManager.isWorking, 10));
            Engine.RunSeconds(3);
            Assert.True(File.Exists(FacePath(n)));
            Assert.True(File.Exists(FacePath(n + 1)));

            game.Boot("Faces");
            Assert.Equal(n + 2, PlayerPrefsManager.GetInt("ImageNum", 0));
            Input.HoldKey(KeyCode.Delete, 1);
            Engine.RunFrames(2);
            Assert.True(File.Exists(FacePath(n + 2)));
            Assert.True(File.Exists(FacePath(n + 3)));
        }
        finally { Delete(n, n + 1, n + 2, n + 3); }
    }
}
