using Cinemachine;
using MiniGames.BottleGame;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The bottle stories (M8): a shelf of bottles and the Gelk, the Hand that the stick moves over them, the bubble that
    /// shows the title of what the hand is over, the mouth, and the parchment that shows a bottle's story, and its camera.
    /// The game sits 100 units above the exploration so the hand's probe finds only its own things.
    /// </summary>
    public static class BottleGameScene
    {
        const string PokableTag = "MiniGame/Pokable";

        [Scene("BottleGame")]
        public static void Build()
        {
            var root = Go("BottleGame");
            root.transform.position = new Vector3(0, 100, 0);
            var game = Add<BottleGame>(root);
            // Its own camera, over the exploration's while the game is loaded.
            Add<CinemachineVirtualCamera>("CM BottleGame", root.transform, v =>
            {
                v.transform.localPosition = new Vector3(0, 0, -10);
                v.m_Lens = new LensSettings(40f, 5f, 0.1f, 5000f);
                v.Priority = 50;
            });

            for (int i = 0; i < 3; i++)
            {
                var go = Pokable("Bottle" + (i + 1), root.transform, new Vector2(-3 + 3 * i, 0), "bottle");
                var highlight = Sprite2D("Highlight", go.transform, "bottle_highlight");
                var top = Sprite2D("Top", go.transform, "bottle_top", new Vector3(0, 1f));
                Add<Bottle>(go, b =>
                {
                    b.nodeBase = go.name;
                    b.highlightColor = new Color(1, 1, 1, 0.5f);
                    b.selectColor = new Color(1, 0.9f, 0.5f, 0.8f);
                    b.highlightRenderer = highlight;
                    b.topSprite = top;
                });
            }
            var gelk = Pokable("Gelk", root.transform, new Vector2(5, -1), "gelk");
            Add<StoryGelk>(gelk, g =>
            {
                g.nodeBase = "Gelk";
                g.normalGelk = gelk.GetComponent<SpriteRenderer>().sprite;
                g.screamingGelk = Sprite.Placeholder("gelk_screaming");
                g.bottleGame = game;
            });

            var bubble = Canvas("StoryBubble", root.transform);
            bubble.transform.localPosition = new Vector3(0, 3, 0);
            var bubbleTitle = Text("Title", bubble.transform, "");
            var storyBubble = Add<StoryBubble>(bubble.gameObject, b => b.title = bubbleTitle);

            var mouthRenderer = Sprite2D("Mouth", gelk.transform, "gelk_mouth_closed", new Vector3(0, 0.5f));
            var mouth = Add<StoryMouth>(mouthRenderer.gameObject, m =>
            {
                m.waitTime = 0.5f;
                m.closedMouth = mouthRenderer.sprite;
                m.openMouth = Sprite.Placeholder("gelk_mouth_open");
                m.spriteRenderer = mouthRenderer;
            });

            var hand = Go("Hand", root.transform);
            hand.transform.localPosition = new Vector3(0, -3, 0);
            Add<Rigidbody2D>(hand, r => { r.bodyType = RigidbodyType2D.Kinematic; r.gravityScale = 0; });
            var handRenderer = Sprite2D("HandSprite", hand.transform, "hand_open");
            Add<Hand>(hand, h =>
            {
                h.speed = 5;
                h.rotationAmount = 10;
                h.handUpOffset = 0.5f;
                h.handColliderRadius = 0.3f;
                h.minPos = new Vector2(-7, -4);
                h.maxPos = new Vector2(7, 3);
                h.openHand = handRenderer.sprite;
                h.closedHand = Sprite.Placeholder("hand_closed");
                h.handRenderer = handRenderer;
                h.storyBubble = storyBubble;
                h.storyMouth = mouth;
                h.bottleGame = game;
            });

            Parchment(root.transform);
        }

        /// <summary>A thing the hand can poke: a sprite with a tagged collider.</summary>
        static GameObject Pokable(string name, Transform parent, Vector2 position, string sprite)
        {
            var go = Sprite2D(name, parent, sprite, position).gameObject;
            go.tag = PokableTag;
            Add<BoxCollider2D>(go, c => c.size = new Vector2(1, 2));
            return go;
        }

        /// <summary>
        /// The parchment: a screen canvas holding the system's own canvas (its visible height), the dim overlay and the
        /// parchment (taller than the view, scaled by the UI scale) with the title and the container of story lines.
        /// </summary>
        static void Parchment(Transform parent)
        {
            var screen = Canvas("ParchmentCanvas", parent, 20);
            var systemCanvas = Canvas("ParchmentSystem", screen.transform);
            ((RectTransform)systemCanvas.transform).sizeDelta = new Vector2(800, 900);
            var overlay = Image("Overlay", systemCanvas.transform, "overlay");
            overlay.color = Color.clear;
            var parchment = Image("Parchment", systemCanvas.transform, "parchment");
            ((RectTransform)parchment.transform).sizeDelta = new Vector2(800, 1600);
            parchment.gameObject.AddComponent<UiScaler>();
            var title = Text("Title", parchment.transform, "");
            var container = Ui("StoryContainer", parchment.transform);

            Add<ParchmentSystem>(systemCanvas.gameObject, p =>
            {
                p.parchmentSpeed = 300;
                p.parchmentTopSpeed = 900;
                p.lerpToTopSpeed = 0.05f;
                p.bufferSpace = 100;
                p.lerpToEndpoints = 0.2f;
                p.punchAmount = 0.1f;
                p.punchTime = 0.3f;
                p.overlayAlpha = 0.6f;
                p.storyBitPrefab = StoryBitPrefab();
                p.canvas = systemCanvas;
                p.parchment = parchment.transform;
                p.title = title;
                p.storyContainer = container.transform;
                p.overlay = overlay;
            });
        }

        /// <summary>One line of a story: its text and its number ("2/5").</summary>
        static GameObject StoryBitPrefab() => Engine.BuildAsset(() =>
        {
            var go = Ui("StoryBit", null);
            var text = Text("Text", go.transform, "");
            var number = Text("Number", go.transform, "");
            Add<StoryBit>(go, b => { b.text = text; b.numberText = number; });
            return go;
        });
    }
}
