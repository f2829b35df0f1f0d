using Cinemachine;
using DG.Tweening;
using MiniGames.Kill;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Kill the enemy (M6): a three-page comic paged with A/B, then the tool game: four tool cards (Axe, Boot, Spear,
    /// Refuse) cycled with the stick, a held A moves the tool to Klumben and fills the marker; the two endings zoom out.
    /// The speaker "Frigg" talks from a bubble in the comic, then from one in the conversation corner of the game.
    /// </summary>
    public static class KillKlumbenScene
    {
        static readonly string[] ToolTypes = { "Axe", "Boot", "Spear", "Refuse" };

        [Scene("KillKlumben")]
        public static void Build()
        {
            var background = Sprite2D("Background", null, "kill_background").transform;
            var gameCamera = Add<CinemachineVirtualCamera>("CM Kill", null, v =>
            {
                v.transform.position = new Vector3(0, 0, -10);
                v.m_Lens = new LensSettings(40f, 5f, 0.1f, 5000f);
                v.m_Priority = 50;
            });

            // The comic: pages shown one at a time, each a short looping strip; a white sprite hides the cuts.
            var comicGo = Go("Comic");
            var pages = new GameObject[3];
            for (int i = 0; i < pages.Length; i++)
            {
                var frame = Sprite2D("Page" + i, comicGo.transform, "kill_comic_page" + i + "_a");
                pages[i] = frame.gameObject;
                int page = i;
                Add<KillComic>(pages[i], c =>
                {
                    c.spriteRenderer = frame;
                    c.sprites = new[] { Sprite.Placeholder("kill_comic_page" + page + "_a"), Sprite.Placeholder("kill_comic_page" + page + "_b") };
                });
                pages[i].SetActive(false);
            }
            var fadeToWhite = Sprite2D("FadeToWhite", comicGo.transform, "white");
            fadeToWhite.color = new Color(1, 1, 1, 0);
            var comic = Add<KillComicRunner>(comicGo, c => { c.comicPanels = pages; c.fadeToWhiteSprite = fadeToWhite; });
            var comicBubble = Speaker("ComicBubble", comicGo.transform, new Vector3(-3, 3, 0));

            // The game world: Klumben breathing, and the four tools that move in on a held A.
            var game = Go("Game", null, false);
            var klumben = Go("Klumben", game.transform);
            var head = Sprite2D("Head", klumben.transform, "klumben_head", new Vector3(0, 1, 0));
            var mouth = Sprite2D("Mouth", head.transform, "klumben_mouth_out", new Vector3(0, -0.3f, 0));
            var snot = Sprite2D("Snot", head.transform, "klumben_snot", new Vector3(0.1f, -0.1f, 0));
            Add<KillKlumbenAnimation>(klumben, a =>
            {
                a.mouth = mouth;
                a.head = head.transform;
                a.snot = snot.transform;
                a.mouthSprites = new[] { Sprite.Placeholder("klumben_mouth_out"), Sprite.Placeholder("klumben_mouth_in") };
            });
            var tools = new KillTool[ToolTypes.Length];
            for (int i = 0; i < tools.Length; i++) tools[i] = Tool(ToolTypes[i], game.transform, i);
            var controls = Add<KillControls>("KillControls", game.transform, c => { c.selectTime = 5f; c.retractTime = 0.5f; });

            // The game's UI: the conversation corner, the card wheel with its marker and arrows, its centre.
            var canvas = Canvas("GameCanvas", null, 10);
            canvas.gameObject.SetActive(false);
            var conversation = Ui("Conversation", canvas.transform).GetComponent<RectTransform>();
            conversation.anchoredPosition = new Vector2(-600, 300);
            var gameBubble = Speaker("GameBubble", null, new Vector3(-5.5f, 2.5f, 0));
            var center = Ui("Center", canvas.transform).GetComponent<RectTransform>();
            var wheelGo = Ui("SelectionWheel", canvas.transform);
            var wheel = wheelGo.GetComponent<RectTransform>();
            wheel.anchoredPosition = new Vector2(0, -350);
            var slots = new RectTransform[4];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = Ui("Slot" + i, wheel).GetComponent<RectTransform>();
                slots[i].anchoredPosition3D = new Vector3(i * 60, i * 20, 0);
            }
            var cards = new KillToolCard[ToolTypes.Length];
            for (int i = 0; i < cards.Length; i++)
            {
                var image = Image("Card" + ToolTypes[i], wheel, "kill_card_" + ToolTypes[i].ToLowerInvariant());
                var text = Text("Name", image.transform, ToolTypes[i]);
                cards[i] = Add<KillToolCard>(image.gameObject, c =>
                {
                    c.image = image;
                    c.text = text;
                    c.bannedSprite = Sprite.Placeholder("kill_card_" + ToolTypes[i].ToLowerInvariant() + "_banned");
                });
            }
            var marker = Image("YngletMarker", wheel, "kill_marker");
            marker.type = UnityEngine.UI.Image.Type.Filled;
            marker.fillAmount = 0;
            var left = Image("LeftArrow", wheel, "kill_arrow_left").rectTransform;
            var right = Image("RightArrow", wheel, "kill_arrow_right").rectTransform;
            var selector = Add<KillToolSelector>(wheelGo, s =>
            {
                s.controls = controls;
                s.killTools = tools;
                s.toolCards = cards;
                s.selectorPositions = slots;
                s.leftArrow = left;
                s.rightArrow = right;
                s.obscuredSprites = new[] { Sprite.Placeholder("kill_card_back1"), Sprite.Placeholder("kill_card_back2"), Sprite.Placeholder("kill_card_back3") };
                s.yngletMarker = marker;
                s.yngletCurve = Curve(0, 0, 1, 1);
                s.flipTime = 0.3f;
                s.colors = new[] { Color.white, new Color(0.8f, 0.8f, 0.8f), new Color(0.6f, 0.6f, 0.6f), new Color(0.4f, 0.4f, 0.4f) };
            });
            controls.toolSelector = selector;

            // The fader over everything: clear until the change from comic to game and the end.
            var faderCanvas = Canvas("FaderCanvas", null, 20);
            var fader = Image("Fader", faderCanvas.transform, "kill_fader");
            fader.color = new Color(0, 0, 0, 0);
            fader.gameObject.AddComponent<KillFader>();

            Add<KillKlumben>("KillKlumben", null, k =>
            {
                k.comic = comic;
                k.controls = controls;
                k.comicBubble = comicBubble;
                k.gameBubble = gameBubble;
                k.game = game;
                k.gameCanvas = canvas.gameObject;
                k.conversationTransform = conversation;
                k.selectionWheelTransform = wheel;
                k.center = center;
                k.gameCamera = gameCamera;
                k.background = background;
            });
        }

        /// <summary>A bubble holder with the speaker "Frigg" in it (a plain dialogue agent with a bubble anchor and a look-at).</summary>
        static GameObject Speaker(string name, Transform parent, Vector3 position)
        {
            var holder = Go(name, parent);
            holder.transform.localPosition = position;
            var agent = Go("Frigg", holder.transform);
            var anchor = Ui("SpeechBubbleAnchor", agent.transform);
            anchor.transform.localPosition = new Vector3(0.5f, 0.5f);
            anchor.AddComponent<SpeechBubbleAnchor>();
            Add<LookAt>("LookAt", agent.transform);
            agent.AddComponent<DialogueAgent>();
            return holder;
        }

        /// <summary>A one-part tool: at its origin off to the side; selected, it stands before Klumben; killing, it strikes.</summary>
        static KillTool Tool(string type, Transform parent, int index)
        {
            var root = Go(type, parent);
            var origin = Go("Origin", root.transform);
            origin.transform.position = new Vector3(6 + index, -4, 0);
            var selected = Go("Selected", root.transform);
            selected.transform.position = new Vector3(2, 0, 0);
            var kill = Go("Kill", root.transform);
            kill.transform.position = new Vector3(0.5f, 1, 0);
            kill.transform.rotation = Quaternion.Euler(0, 0, 45);
            var part = Sprite2D("Part", root.transform, "kill_tool_" + type.ToLowerInvariant());
            part.transform.position = origin.transform.position;
            var fade = Sprite2D("Fade", root.transform, "kill_shade");
            fade.color = new Color(0, 0, 0, 0);
            return Add<KillTool>(root, t =>
            {
                t.type = type;
                t.tool = new[] { part.transform };
                t.toolOrigin = new[] { origin.transform };
                t.toolTarget = new[] { selected.transform };
                t.toolTarget2 = new[] { kill.transform };
                t.fade = fade;
                t.doesKill = type != "Refuse";
            });
        }
    }
}
