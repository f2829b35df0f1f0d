using MiniGames.DecorationGame;
using UnityEngine;
using UnityEngine.EventSystems;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Frigg's new home ("Home"), drawn along the path y = 0: the four decorated things (ThingSwitchers, three variants
    /// each) at x = -3, -6, -9, -12 and the door out at x = 3. "Decorating" (M15) adds the game: a spot
    /// (ThingSwitcherI with its highlight and trigger) over each thing, each with its ThingSwitchInterface (arrows and the
    /// three DecorationThings), the DecorationGame that opens them, the door it makes usable and the world map that shows
    /// its goto. "Home" is the same room later, the things as chosen.
    /// </summary>
    public static class Decorating
    {
        /// <summary>The spots in DecorationGame's order: its field, the switcher's name and the three variants.</summary>
        static readonly (string field, string name, string[] variants)[] Spots =
        {
            ("simsHighlight", "rug", new[] { "RedRug", "BlueRug", "GreenRug" }),
            ("deskHighlight", "lamp", new[] { "OilLamp", "Candle", "Lantern" }),
            ("drawerHightlight", "drawer", new[] { "Vase", "Clock", "Books" }),
            ("bedWallHightlight", "picture", new[] { "ElkPicture", "SeaPicture", "MumPicture" }),
        };

        [Scene("Decorating")]
        public static void Build()
        {
            var (root, home) = Room("DecoratingScene");
            var canvas = Canvas("DecorationCanvas", root, 40);
            var game = Add<DecorationGame>("DecorationGame", root, g =>
                g.gotoAfterGame = Asset<WorldMapPositionSO>("SueHouse", p => p.position = new Vector2(12, 4)));
            for (int i = 0; i < Spots.Length; i++)
            {
                var (field, name, variants) = Spots[i];
                var ui = Interface(name, canvas.transform, variants);
                Set(game, field, Spot(name, home, -3 * (i + 1), ui));
            }

            var door = Village.Interactable<SimpleI>("HomeDoorInside", home, new Vector2(3, 0));
            Village.Configure(door, s =>
            {
                s.interactable = false;
                s.dialogueModule = true;
                s.talkToType = SimpleI.TalkToType.before;
            });
            Farm.WorldMap(root);
        }

        [Scene("Home")]
        public static void BuildHome() => Room("HomeScene");

        /// <summary>The exploration scene's root, Frigg, the room's walls and its things.</summary>
        static (Transform, Transform) Room(string name)
        {
            var root = Go(name);
            Add<SceneObjects>(root, s => { s.isExplorationScene = true; s.initTimeCapsuleLink = ""; });
            Add<ExplorationScene>(root);
            Characters.Npc("Frigg", root.transform, Vector3.zero, true);
            var home = Village.Location("Home", root.transform);
            Village.Wall("EastWall", home, new Vector2(5, 0), new Vector2(1, 8));
            Village.Wall("WestWall", home, new Vector2(-15, 0), new Vector2(1, 8));
            for (int i = 0; i < Spots.Length; i++)
            {
                var (_, thing, variants) = Spots[i];
                var switcher = Add<ThingSwitcher>(thing, home, t => t.thingSwitcherName = thing);
                switcher.transform.localPosition = new Vector3(-3 * (i + 1), 1.5f);
                foreach (var v in variants) Sprite2D(v, switcher.transform, v);
            }
            return (root.transform, home);
        }

        /// <summary>A spot the player uses from the path at x: its highlight, the trigger on the yarn layer, its LookAt.</summary>
        static ThingSwitcherI Spot(string name, Transform parent, float x, ThingSwitchInterface ui)
        {
            var go = Go(name + "Spot", parent);
            go.layer = Characters.YarnLayer;
            go.transform.localPosition = new Vector3(x, 1);
            var trigger = Add<BoxCollider2D>(go, c => { c.isTrigger = true; c.offset = new Vector2(0, -1f); c.size = new Vector2(2.4f, 2f); });
            var highlight = Sprite2D("Highlight", go.transform, name + "_highlight", new Vector3(0, 0.5f));
            var lookAt = Add<LookAt>("LookAt", go.transform);
            lookAt.transform.localPosition = new Vector3(0, 0.5f);
            return Add<ThingSwitcherI>(go, s =>
            {
                s.lookAt = lookAt;
                s.thingSwitcherInterface = ui;
                s.highlight = highlight;
                s.yarnCollider = trigger;
            });
        }

        /// <summary>
        /// The overlay of one spot: a dimming underlay, and the panel with the left and right arrows and the variants
        /// (each names its own sound and the chosen node "Name_Variant"; both arrows react to its moves).
        /// </summary>
        static ThingSwitchInterface Interface(string name, Transform canvas, string[] variants)
        {
            var go = Ui(name + "Interface", canvas);
            var underlay = Image("Underlay", go.transform, "DecorationUnderlay");
            underlay.color = new Color(0, 0, 0, 0);
            var panel = Ui("Panel", go.transform);
            var arrows = new Reactor[] { Arrow("ArrowLeft", panel.transform, MoveDirection.Left), Arrow("ArrowRight", panel.transform, MoveDirection.Right) };
            var things = new DecorationThing[variants.Length];
            for (int i = 0; i < variants.Length; i++)
            {
                var image = Image(variants[i], panel.transform, variants[i] + "_icon");
                image.gameObject.AddComponent<Animator>();
                things[i] = Add<DecorationThing>(image.gameObject, t => { t.eventName = "decorate_" + variants[i].ToLowerInvariant(); t.reactors = arrows; });
            }
            return Add<ThingSwitchInterface>(go, t =>
            {
                t.thingSwitcherName = name;
                t.chosenDialogue = System.Array.ConvertAll(variants, v => "Chose" + v);
                t.decorationThings = things;
                t.underlay = underlay;
                t.interfaceObject = panel;
            });
        }

        static UiArrowAnimate Arrow(string name, Transform panel, MoveDirection direction)
        {
            var image = Image(name, panel, "DecorationArrow");
            var left = direction == MoveDirection.Left;
            image.transform.localScale = new Vector3(left ? -1 : 1, 1, 1);
            ((RectTransform)image.transform).anchoredPosition = new Vector2(left ? -300 : 300, 0);
            return Add<UiArrowAnimate>(image.gameObject, a =>
            {
                a.moveXamount = left ? -10 : 10;
                a.duration = 1;
                a.curve = Curve(0, 0, 0.5f, 1, 1, 0);
                a.reactTo = direction;
            });
        }
    }
}
