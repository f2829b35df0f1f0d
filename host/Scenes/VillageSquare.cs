using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The village square (location "Village"): the player character Frigg and the people to talk to, each standing just
    /// north of the path along y = 0 that runs west from the east wall (x = 3): Ylva (x = -3), Bo (x = -7) with a bench and
    /// a lantern, the talking closet (x = -11), Sigrid (x = -14) with her props (bottle, phone, cave lights and drawings,
    /// squirrel, jukebox, controls prompt); Ylva's mother stands far off, beyond the west wall, and speaks in the
    /// off-screen bubble with a face close-up. A sign's label names a dialogue node.
    /// </summary>
    public static class VillageSquare
    {
        [Scene("VillageSquare")]
        public static void Build()
        {
            var root = Go("VillageSquareScene");
            Add<SceneObjects>(root, s => { s.isExplorationScene = true; s.initTimeCapsuleLink = ""; });
            Add<ExplorationScene>(root);

            Characters.Npc("Frigg", root.transform, Vector3.zero, true);
            NpcCharacter sigrid = null;
            foreach (var (name, x) in new[] { ("Ylva", -3f), ("Bo", -7f), ("Sigrid", -14f), ("Mom", -30f) })
            {
                var npc = Characters.Npc(name, root.transform, new Vector3(x, 0.6f), false, "Village");
                // The head is what the head camera frames when the character speaks off screen.
                npc.headTurnSprite.gameObject.AddComponent<FaceCamTarget>();
                if (name == "Sigrid") sigrid = npc;
            }

            var village = Go("Village", root.transform);
            Add<ObjectLocation>(village, o => Set(o, "_myLocation", "Village"));
            var v = village.transform;
            Wall("EastWall", v, new Vector2(3f, 0), new Vector2(1, 10));
            Wall("WestWall", v, new Vector2(-19f, 0), new Vector2(1, 10));
            Wall("NorthFence", v, new Vector2(-8f, 4.5f), new Vector2(22, 1));
            Wall("SouthFence", v, new Vector2(-8f, -4.5f), new Vector2(22, 1));

            // Hotspots by index: 0 where Bo walks to, 1 and 2 the squirrel's branches.
            var hotspots = Add<HotspotHolder>("Hotspots", v, h => h.lookupMethod = HotspotHolder.LookupMethod.location);
            foreach (var (name, at) in new[] { ("BoSpot", new Vector2(-8.5f, -1.5f)), ("Branch", new Vector2(-12f, 3.5f)), ("Rock", new Vector2(-16f, 2f)) })
                Add<Hotspot>(name, hotspots.transform).transform.localPosition = at;

            var sign = Sprite2D("Sign", v, "Sign", new Vector2(-1, 2));
            var signCanvas = Canvas("SignCanvas", sign.transform, 5);
            Add<DialogueToText>(Text("Label", signCanvas.transform, "Sign_Square").gameObject, d => d.toUppercase = true);

            // Bo's bench, the lantern on it and the darkness that falls.
            var bench = Sprite2D("Bench", v, "Bench", new Vector2(-9, 2.6f));
            Add<LookAt>("LookAt", bench.transform).transform.localPosition = new Vector3(0, 0.5f);
            Add<Sittable>("Seat", bench.transform, s => s.sitDirection = TurnDirection.fr).transform.localPosition = new Vector3(0, 0.2f);
            var lantern = Sprite2D("Lantern", v, "Lantern", new Vector2(-10, 2.8f));
            lantern.enabled = false;
            Add<Holdable>(lantern.gameObject, h => h.hidableSprites = new[] { lantern });
            var darkness = Sprite2D("Darkness", root.transform, "Darkness");
            darkness.transform.localScale = new Vector3(60, 20, 1);
            Add<Darkness>(darkness.gameObject, d => d.darknessColor = new Color(0, 0, 0.2f, 0));

            BuildCloset(v);
            BuildSigridsProps(v, sigrid);
            BuildOffScreenBubble(root.transform);
        }

        /// <summary>The closet: talking to it plays the voices inside, with subtitles in time with the sound.</summary>
        static void BuildCloset(Transform parent)
        {
            AkSoundEngine.eventLengths["closet_talk_discussion_on_elk"] = 6f;
            var closet = Go("Closet", parent);
            closet.layer = Characters.YarnLayer;
            closet.transform.localPosition = new Vector3(-11, 1);
            Add<BoxCollider2D>(closet, c => { c.isTrigger = true; c.offset = new Vector2(0, -1f); c.size = new Vector2(2.4f, 2f); });
            Sprite2D("Sprite", closet.transform, "Closet");
            Add<LookAt>("LookAt", closet.transform).transform.localPosition = new Vector3(0, 1f);
            Add<SimpleI>(closet, s =>
            {
                s.eventOnEnable = s.eventOnDisable = s.eventShowPoster = s.eventHidePoster = s.sceneName = "";
                s.reactors = new Reactor[0];
                s.dialogueModule = true;
                s.talkToType = SimpleI.TalkToType.before;
            });
            var canvas = Canvas("SubtitleCanvas", parent, 70);
            var text = Text("Subtitle", canvas.transform, "");
            var displayer = Add<SubtitleDisplayer>(canvas.gameObject, d =>
            {
                d.text = text;
                d.subtitles = new[]
                {
                    new SubtitleDisplayer.Subtitle { startTime = 0.5f, endTime = 2.5f, line = "Closet_Sub1" },
                    new SubtitleDisplayer.Subtitle { startTime = 3f, endTime = 5f, line = "Closet_Sub2" },
                };
            });
            Add<ClosetSubtitles>(closet, c => c.subtitleDisplayer = displayer);
        }

        /// <summary>
        /// What Sigrid's tricks use: her stage (talking to her switches its spotlight on or off: she is controlled by its
        /// SimpleI), the bottle and its shards, the phone, the cave lights and drawings, the squirrel, the jukebox and the
        /// controls prompt.
        /// </summary>
        static void BuildSigridsProps(Transform parent, NpcCharacter sigrid)
        {
            var spotlight = Sprite2D("Spotlight", parent, "Spotlight", new Vector2(-14, 1.5f)).gameObject;
            spotlight.SetActive(false);
            var stage = Add<SimpleI>("Stage", parent, s =>
            {
                s.eventOnEnable = s.eventOnDisable = s.eventShowPoster = s.eventHidePoster = s.sceneName = "";
                s.reactors = new Reactor[0];
                s.enablerModule = true;
                s.toEnable = spotlight;
                s.audioEventModule = true;
                s.eventOnEnable = "spotlight_on";
                s.eventOnDisable = "spotlight_off";
            });
            stage.transform.localPosition = new Vector3(-14, 0.6f);
            sigrid.GetComponent<NpcDialogueAgent>().controlledBySimpleI = stage;

            var bottle = Sprite2D("Bottle", parent, "Bottle", new Vector2(-15, 1.6f));
            Add<SmashBottle>(bottle.gameObject, b => { b.glasShard = ShardPrefab(); b.shardForceMin = 1f; b.shardForceMax = 3f; });

            var phone = Sprite2D("Phone", parent, "RaftPhone", new Vector2(-13, 1.8f));
            var screen = Sprite2D("Screen", phone.transform, "RaftPhoneScreen");
            Add<RaftPhone>(phone.gameObject, p => p.hidableSprites = new[] { phone, screen });

            Add<CaveLights>("CaveLights", parent);
            foreach (var (drawing, x) in new[] { ("dad", -15.5f), ("mom", -14.5f) })
            {
                var r = Sprite2D("CaveDrawing_" + drawing, parent, "CaveDrawingBlank", new Vector2(x, 3.6f));
                r.color = new Color(1, 1, 1, 0.3f);
                Add<CaveDrawing>(r.gameObject, c => c.drawingName = drawing);
            }

            var squirrel = Sprite2D("Squirrel", parent, "SquirrelIdle", new Vector2(-13, 3f));
            Add<ObjectLocation>(squirrel.gameObject, o => Set(o, "_myLocation", "Village"));
            Add<LookAt>(squirrel.gameObject);
            Add<Squirrel>(squirrel.gameObject, s =>
            {
                s.jumpTime = 0.5f;
                s.jumpHeight = 1f;
                s.jumpSprite = Sprite.Placeholder("SquirrelJump");
                s.idleSprite = Sprite.Placeholder("SquirrelIdle");
            });

            var jukebox = Sprite2D("Jukebox", parent, "Jukebox", new Vector2(-17, 1.6f));
            jukebox.gameObject.AddComponent<Animator>();
            Add<AnimationReactor>(jukebox.gameObject, r => { r.parameter = "play"; r.audioEvent = "jukebox_play"; });

            var prompt = Canvas("ControlsPrompt", parent, 75);
            Image("Glyph", prompt.transform, "A_Button");
            Text("Hint", prompt.transform, "Dance");
            prompt.gameObject.AddComponent<ControlsPrompt>();
        }

        static GameObject _shard;

        /// <summary>A glass shard: it flies off on the smash's impulse and is gone after a moment.</summary>
        static GameObject ShardPrefab()
        {
            if (_shard) return _shard;
            return _shard = Engine.BuildAsset(() =>
            {
                var go = new GameObject("GlassShard");
                go.AddComponent<SpriteRenderer>();
                Add<Rigidbody2D>(go, r => { r.gravityScale = 0; r.drag = 4f; });
                Add<SmashBottleShard>(go, s =>
                {
                    s.sprites = new[] { Sprite.Placeholder("GlassShard_1"), Sprite.Placeholder("GlassShard_2") };
                    s.surviveTime = 2f;
                });
                return go;
            });
        }

        /// <summary>The corner bubble Mom speaks in from off screen, and the head camera that frames her face for it.</summary>
        static void BuildOffScreenBubble(Transform parent)
        {
            var canvas = Canvas("OffScreenAnchors", parent, 49);
            var anchor = Ui("MomCorner", canvas.transform);
            var rect = anchor.GetComponent<RectTransform>();
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(1, 1);
            rect.sizeDelta = new Vector2(700, 220);
            rect.anchoredPosition = new Vector2(-40, -40);
            Add<SpeechBubbleOffScreenAnchor>(anchor, a => { a.charactersUsingThisBubble = new[] { "Mom" }; a.isRightAligned = true; });

            var headCamera = Go("HeadCamera", parent);
            Add<Camera>(headCamera, c => { c.orthographic = true; c.orthographicSize = 0.6f; });
            headCamera.AddComponent<HeadCamera>();
        }

        static void Wall(string name, Transform parent, Vector2 position, Vector2 size)
        {
            var wall = Sprite2D(name, parent, name, position);
            wall.gameObject.AddComponent<BoxCollider2D>().size = size;
        }
    }
}
