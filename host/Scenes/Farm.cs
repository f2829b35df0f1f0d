using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Chapter 2's farm: the yard ("Farm Exterior") and the farmhouse, both drawn around the origin and shown one at a
    /// time by their ObjectLocation; Frigg (lantern at night, coat outdoors), Beth singing to the music cues, the goose
    /// (placed by the time capsules; runs and honks in C3WakeDay8), the rabbit, the puke pile, the sky and snow that follow the snapshot, the world
    /// map, and the barn, a scene of its own that its door teleports into. Along the yard path (y = 0): the bench
    /// (x = 1.5), the signpost (-3), the barn door (-6), the farmhouse door (-9) and the boat (-12, usable only in the
    /// evening); in the farmhouse the bed (-3) and the way out (2).
    /// </summary>
    public static class Farm
    {
        [Scene("Farm")]
        public static void Build()
        {
            var root = Go("FarmScene");
            Add<SceneObjects>(root, s => { s.isExplorationScene = true; s.initTimeCapsuleLink = ""; });
            Add<ExplorationScene>(root);

            var frigg = Characters.Npc("Frigg", root.transform, Vector3.zero, true);
            Lantern(frigg);
            Add<LocationDependentClothing>(frigg.transform.Find("Doll/Body").gameObject, c =>
            {
                c.outdoorClothing = TurnSprites("Frigg_coat");
                c.indoorClothing = TurnSprites("Frigg_body");
            });

            // The sky and the weather: shown by the snapshot's time of day and weather, wherever the player is.
            Dependent(Sprite2D("NightSky", root.transform, "NightSky", new Vector3(0, 8)).gameObject, c => { c.checkMethod = CheckMethod.timeOfDay; c.timeOfDay = TimeOfDay.night; });
            Dependent(Sprite2D("Snowfall", root.transform, "Snowfall", new Vector3(0, 6)).gameObject, c => { c.checkMethod = CheckMethod.weather; c.weather = Weather.snowfall; });

            var yard = Village.Location("Farm Exterior", root.transform);
            Village.Wall("EastWall", yard, new Vector2(3f, 0), new Vector2(1, 12));
            Village.Wall("WestWall", yard, new Vector2(-15f, 0), new Vector2(1, 12));
            Village.Wall("NorthFence", yard, new Vector2(-6f, 3.5f), new Vector2(18, 1));
            Village.Wall("SouthFence", yard, new Vector2(-6f, -5.5f), new Vector2(18, 1));

            var beth = Characters.Npc("Beth", yard, new Vector3(1.5f, 2.5f), false, "Farm Exterior");
            Add<BethSings>("BethSinging", root.transform, b =>
            {
                b.uhFaces = new[] { "singDown", "singLeft" };
                b.ahFaces = new[] { "singUp", "singRight" };
            });

            // The goose stands where the time capsules put it (FarmStory.TimeCapsules), in the yard or the farmhouse.
            var goose = Characters.Npc("Goose", root.transform, new Vector3(-13, -3), false, "Farm Exterior");
            goose.GetComponent<ObjectLocation>().isAffectedByTimeCapsule = true;
            goose.gameObject.AddComponent<GooseRunAway>();
            Add<GooseHonk>(goose.headTurnSprite.gameObject, h =>
            {
                h.honkSprite = Sprite.Placeholder("Goose_honk");
                h.idleSprite = Sprite.Placeholder("Goose_head_side");
                Set(h, "_honkEvent", new AK.Wwise.Event("goose_honk"));
            });

            var rabbit = Sprite2D("Rabbit", yard, "Rabbit_idle", new Vector3(-8, 2.5f));
            Add<Rabbit>(rabbit.gameObject, r =>
            {
                r.idleSprite = rabbit.sprite;
                r.emoteSprites = new[] { Sprite.Placeholder("Rabbit_heart"), Sprite.Placeholder("Rabbit_question") };
                r.emoteDuration = 1f;
                r.emoteCooldown = 4f;
            });

            var pile = Sprite2D("PukePile", yard, "Puke_0", new Vector3(1, -2));
            Add<Animator>("PileAnimator", pile.transform);
            Add<PukePile>(pile.gameObject, p =>
            {
                p.spriteRenderer = pile;
                p.shrinkingSprites = new[] { "Puke_0", "Puke_1", "Puke_2" }.Select(Sprite.Placeholder).ToArray();
            });

            // A sled out in the yard only on a snowy night: a mixed condition.
            Dependent(Sprite2D("Sled", yard, "Sled", new Vector3(-1, 2.5f)).gameObject, c =>
            {
                c.checkMethod = CheckMethod.mix;
                c.checkOperator = CheckOperator.and;
                c.conditions = new[]
                {
                    new Condition { checkMethod = CheckMethod.timeOfDay, timeOfDay = TimeOfDay.night },
                    new Condition { checkMethod = CheckMethod.weather, weather = Weather.snowfall },
                };
            });

            var bench = Village.Interactable<SimpleI>("Bench", yard, new Vector2(1.5f, 0));
            Village.Configure(bench, s => { s.dialogueModule = true; s.talkToType = SimpleI.TalkToType.before; });

            var signpost = Village.Interactable<SimpleI>("Signpost", yard, new Vector2(-3, 0));
            Village.Configure(signpost, s =>
            {
                s.dialogueModule = true;
                s.talkToType = SimpleI.TalkToType.before;
                s.missionModule = true;
                s.mission = System.Array.Find(ExplorationBase.Missions, m => m.id == "Find_Signpost");
            });

            var barnDoor = Village.Interactable<SimpleI>("BarnDoor", yard, new Vector2(-6, 0));
            Village.Configure(barnDoor, s =>
            {
                s.teleportModule = true;
                s.teleportationTarget = Asset<TeleportationTarget>("IntoBarn", t =>
                {
                    t.intoScene = "Barn";
                    t.outOfScene = "";
                    t.intoLocation = "Barn";
                    t.teleportationTargetBehaviourName = "BarnEntrance";
                });
            });
            Add<TeleportationTargetBehaviour>("BarnDoorOutside", yard, t => t.teleportationTargetName = "BarnDoorOutside")
                .transform.localPosition = new Vector3(-6f, -0.5f);

            var houseDoor = Village.Interactable<SimpleI>("FarmhouseDoor", yard, new Vector2(-9, 0));
            Village.Configure(houseDoor, s =>
            {
                s.teleportModule = true;
                s.teleportationTarget = Village.Target("IntoFarmhouse", "Farmhouse", "FarmhouseEntrance");
            });
            Add<TeleportationTargetBehaviour>("FarmhouseDoorOutside", yard, t => t.teleportationTargetName = "FarmhouseDoorOutside")
                .transform.localPosition = new Vector3(-9f, -0.5f);

            var boat = Village.Interactable<SimpleI>("Boat", yard, new Vector2(-12, 0));
            Village.Configure(boat, s => { s.dialogueModule = true; s.talkToType = SimpleI.TalkToType.before; });
            Dependent(boat.gameObject, c =>
            {
                c.controlMethod = SnapshotDependent.ControlMethod.interactability;
                c.checkMethod = CheckMethod.specificSnapshots;
                c.appearSnapshots = new System.Collections.Generic.List<Snapshot> { FarmStory.Evening };
            });

            var house = Village.Location("Farmhouse", root.transform);
            Village.Wall("HouseEastWall", house, new Vector2(4, 0), new Vector2(1, 8));
            Village.Wall("HouseWestWall", house, new Vector2(-6, 0), new Vector2(1, 8));
            Add<TeleportationTargetBehaviour>("FarmhouseEntrance", house, t => t.teleportationTargetName = "FarmhouseEntrance")
                .transform.localPosition = new Vector3(1, -0.5f);
            var bed = Village.Interactable<SimpleI>("Bed", house, new Vector2(-3, 0));
            Village.Configure(bed, s => { s.dialogueModule = true; s.talkToType = SimpleI.TalkToType.before; });
            // Breakfast is on the table only in the morning.
            Dependent(Sprite2D("Breakfast", house, "Breakfast", new Vector3(-1, 2)).gameObject, c =>
            {
                c.checkMethod = CheckMethod.specificSnapshots;
                c.appearSnapshots = new System.Collections.Generic.List<Snapshot> { FarmStory.Morning };
            });
            var houseExit = Village.Interactable<SimpleI>("FarmhouseExit", house, new Vector2(2, 0));
            Village.Configure(houseExit, s =>
            {
                s.teleportModule = true;
                s.teleportationTarget = Village.Target("OutOfFarmhouse", "Farm Exterior", "FarmhouseDoorOutside");
            });

            WorldMap(root.transform);
        }

        /// <summary>The barn, loaded by its door's teleport and unloaded by the way out.</summary>
        [Scene("Barn")]
        public static void BuildBarn()
        {
            var root = Go("BarnScene");
            Add<SceneObjects>(root);
            var barn = Village.Location("Barn", root.transform);
            Village.Wall("BarnEastWall", barn, new Vector2(5, 0), new Vector2(1, 8));
            Village.Wall("BarnWestWall", barn, new Vector2(-5, 0), new Vector2(1, 8));
            Sprite2D("Hay", barn, "Hay", new Vector3(-3, 2));
            Add<TeleportationTargetBehaviour>("BarnEntrance", barn, t => t.teleportationTargetName = "BarnEntrance")
                .transform.localPosition = new Vector3(0, -0.5f);
            var exit = Village.Interactable<SimpleI>("BarnExit", barn, new Vector2(2, 0));
            Village.Configure(exit, s =>
            {
                s.teleportModule = true;
                s.teleportationTarget = Asset<TeleportationTarget>("OutOfBarn", t =>
                {
                    t.intoScene = "";
                    t.outOfScene = "Barn";
                    t.intoLocation = "Farm Exterior";
                    t.teleportationTargetBehaviourName = "BarnDoorOutside";
                });
            });
        }

        /// <summary>
        /// A lantern the character takes out when it comes outside at night or into darkness (LanternSpawner), and the
        /// light it shines at things (LanternLight, moved by the ShineLight command).
        /// </summary>
        public static void Lantern(NpcCharacter character)
        {
            var prefab = Engine.BuildAsset(() =>
            {
                var go = new GameObject("Lantern");
                go.AddComponent<SpriteRenderer>().sprite = Sprite.Placeholder("Lantern");
                Add<Holdable>(go, h => h.hidableSprites = new SpriteRenderer[0]);
                return go;
            });
            Add<LanternSpawner>(character.gameObject, l =>
            {
                l.lanternPrefab = prefab;
                l.specialCondition = new SuperCondition { checkOperator = CheckOperator.or, conditions = new Condition[0] };
            });
            var light = Add<LanternLight>("LanternLight", character.transform);
            light.transform.localPosition = new Vector3(0.5f, 1f);
            light.lightTransform = Sprite2D("Glow", light.transform, "LanternGlow").transform;
            character.lanternLight = light;
        }

        /// <summary>
        /// The world map: Y opens it over an underlay, with a marker on the player and one on the goto (map units are
        /// world units).
        /// </summary>
        public static void WorldMap(Transform parent)
        {
            var canvas = Canvas("WorldMapCanvas", parent, 50);
            var underlay = Image("MapUnderlay", canvas.transform, "MapUnderlay");
            underlay.color = new Color(0, 0, 0, 0);
            var map = Image("WorldMap", canvas.transform, "WorldMap").gameObject;
            Add<WorldMapFollowTarget>(Image("PlayerMarker", map.transform, "PlayerMarker").gameObject, f => { f.positionScale = 1; f.followType = WorldMapFollowTarget.FollowType.playerCharacter; });
            Add<WorldMapFollowTarget>(Image("GotoMarker", map.transform, "GotoMarker").gameObject, f => { f.positionScale = 1; f.followType = WorldMapFollowTarget.FollowType.gotoPosition; });
            var button = Image("MapButton", canvas.transform, "MapButton");
            Image("Glyph", button.transform, "Y");
            Add<WorldMap>(canvas.gameObject, w => { w.map = map; w.mapUnderlayImage = underlay; w.buttonImage = button; });
        }

        static SnapshotDependent Dependent(GameObject go, System.Action<SnapshotDependent> setup) => Add(go, setup);

        static Sprite[] TurnSprites(string prefix)
            => new[] { "front", "side", "side_back", "back" }.Select(d => Sprite.Placeholder(prefix + "_" + d)).ToArray();
    }
}
