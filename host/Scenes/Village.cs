/*
 * Builds the village exploration scene. Under one root, it adds SceneObjects and ExplorationScene,
 * places Frigg at the origin, and builds two locations, each an ObjectLocation group: the village
 * and a house 40 units up. Interactables come from Interactable<T>. The SimpleI ones are set
 * through Configure, which clears their strings and reactors before applying the chosen modules.
 * The well and the crank name each other as twins. The gate and the house door each teleport
 * through a TeleportationTarget asset naming a location and the TeleportationTargetBehaviour
 * placed in the other location.
 */
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The first exploration scene: the player character Frigg, the village (walls, a wooden bridge surface, the
    /// interactables along the path: well and its crank, notice, map, gramophone, chimes, bell, pinball machine, gate)
    /// and the house the gate leads into. The path runs along y = 0 from the east wall (x = 2.5) westwards; the
    /// interactables stand every 3 units from x = -3.
    /// </summary>
    public static class Village
    {
        [Scene("Village")]
        public static void Build()
        {
            var root = Go("VillageScene");
            Add<SceneObjects>(root, s => { s.isExplorationScene = true; s.initTimeCapsuleLink = ""; });
            Add<ExplorationScene>(root);

            Characters.Npc("Frigg", root.transform, Vector3.zero, true);

            var village = Location("Village", root.transform);
            // The east wall spans x 2.5..3.5, so the path's east end is at 2.5. The fences, 30
            // wide around x -12, span x -27..3 at y 3..4 and y -6..-5.
            Wall("EastWall", village, new Vector2(3f, 0), new Vector2(1, 12));
            Wall("WestWall", village, new Vector2(-27f, 0), new Vector2(1, 12));
            Wall("NorthFence", village, new Vector2(-12f, 3.5f), new Vector2(30, 1));
            Wall("SouthFence", village, new Vector2(-12f, -5.5f), new Vector2(30, 1));
            // A 1 by 3 trigger at x -1 spans y -1.5..1.5, across the path.
            Surface("wood_hollow", village, new Vector2(-1f, 0), new Vector2(1, 3));

            // The crank sits 3 units south of the well's path point; both share x -3.
            var crank = Interactable<SimpleI>("Crank", village, new Vector2(-3, -3));
            var well = Interactable<SimpleI>("Well", village, new Vector2(-3, 0));
            var bucketDown = Sprite2D("BucketDown", well.transform, "BucketDown", new Vector3(0, 0.5f)).gameObject;
            // Starts inactive; the well's enabler module is given it as toEnable.
            bucketDown.SetActive(false);
            var top = Go("LookAtTop", well.transform);
            top.transform.localPosition = new Vector3(0, 2f);
            var bottom = Go("LookAtBottom", well.transform);
            // The two LookAt points are 2 and 1 above the well object: the bottom one is used
            // while enabled, the top one while disabled.
            bottom.transform.localPosition = new Vector3(0, 1f);
            var bucket = Sprite2D("Bucket", well.transform, "Bucket", new Vector3(0, 1.5f)).gameObject;
            bucket.AddComponent<Animator>();
            var rope = Add<AnimationReactor>(bucket, r => { r.parameter = "lower"; r.audioEvent = "well_rope"; });
            var splash = Add<ParticleSystemReactor>("Splash", well.transform, r => r.count = 8);
            // The ParticleSystem goes on the same Splash child that holds the reactor.
            splash.gameObject.AddComponent<ParticleSystem>();
            Configure(well, s =>
            {
                s.dialogueModule = true;
                s.talkToType = SimpleI.TalkToType.before;
                s.audioEventModule = true;
                s.eventOnEnable = "well_bucket_down";
                s.eventOnDisable = "well_bucket_up";
                s.reactorModule = true;
                s.reactors = new Reactor[] { rope, splash };
                s.moveLookAtModule = true;
                s.enabledPosition = bottom.transform;
                s.disabledPosition = top.transform;
                s.enablerModule = true;
                s.toEnable = bucketDown;
                // The well and the crank reference each other as twins, so each is created before
                // either is configured.
                s.twinInteractable = crank;
            });
            var crankTurned = Sprite2D("CrankTurned", crank.transform, "CrankTurned", new Vector3(0, 0.5f)).gameObject;
            crankTurned.SetActive(false);
            Configure(crank, s =>
            {
                s.enablerModule = true;
                s.toEnable = crankTurned;
                s.twinInteractable = well;
                s.audioEventModule = true;
                s.eventOnEnable = "well_crank";
                // The same event is set for enable and disable, so the crank plays it either way.
                s.eventOnDisable = "well_crank";
            });

            var notice = Interactable<SimpleI>("Notice", village, new Vector2(-6, 0));
            var (noticeCanvas, noticeUnderlay) = Poster("NoticePoster", notice.transform);
            Configure(notice, s =>
            {
                s.dialogueModule = true;
                s.talkToType = SimpleI.TalkToType.afterPoster;
                s.posterModule = true;
                s.posterCanvas = noticeCanvas;
                s.underlayImage = noticeUnderlay;
                s.eventShowPoster = "poster_open";
                s.eventHidePoster = "poster_close";
            });

            // The map is a PosterI rather than a SimpleI, so its fields are set directly without
            // Configure. Its canvas is disabled so the poster starts hidden.
            var map = Interactable<PosterI>("Map", village, new Vector2(-9, 0));
            var (mapCanvas, mapUnderlay) = Poster("MapPoster", map.transform);
            map.posterCanvas = mapCanvas;
            map.underlayImage = mapUnderlay;
            map.openAudioEvent = "poster_open";
            map.closeAudioEvent = "poster_close";
            mapCanvas.enabled = false;

            // The gramophone's three animators sit on child sprites added here.
            var gramophone = Interactable<GramophoneI>("Gramophone", village, new Vector2(-12, 0));
            var handle = Sprite2D("Handle", gramophone.transform, "GramophoneHandle", new Vector3(0.4f, 0.8f)).gameObject.AddComponent<Animator>();
            var record = Sprite2D("Record", gramophone.transform, "GramophoneRecord", new Vector3(0, 0.9f)).gameObject.AddComponent<Animator>();
            var notes = Sprite2D("MusicNotes", gramophone.transform, "MusicNotes", new Vector3(0, 2f)).gameObject.AddComponent<Animator>();
            gramophone.handleAnimator = handle;
            gramophone.recordAnimator = record;
            gramophone.musicAnimator = notes;
            gramophone.playtimeAddedPerInteraction = 8f;
            gramophone.handleAnimateTime = 1f;
            gramophone.speedLerp = 0.1f;
            gramophone.audioEvent = "gramophone_crank";
            gramophone.musicEvent = "gramophone_music";
            gramophone.musicStateGroup = "gramophone";
            gramophone.musicState = "playing";

            var chimes = Interactable<SimpleI>("Chimes", village, new Vector2(-15, 0));
            // The spinner starts on "Chimes_0", the first of the propeller's three sprites.
            var spinner = Sprite2D("Spinner", chimes.transform, "Chimes_0", new Vector3(0, 1.5f));
            var propeller = Add<PropellerReactor>(spinner.gameObject, p =>
            {
                p.speed = Curve(0, 0.5f, 1, 0.2f);
                p.sprites = new[] { Sprite.Placeholder("Chimes_0"), Sprite.Placeholder("Chimes_1"), Sprite.Placeholder("Chimes_2") };
            });
            Configure(chimes, s =>
            {
                s.dialogueModule = true;
                s.talkToType = SimpleI.TalkToType.afterReactors;
                s.audioEventModule = true;
                // The chained assignment gives both enable and disable the same ring event.
                s.eventOnEnable = s.eventOnDisable = "chimes_ring";
                s.reactorModule = true;
                s.reactors = new Reactor[] { propeller };
            });

            var bell = Interactable<SimpleI>("Bell", village, new Vector2(-18, 0));
            Configure(bell, s =>
            {
                s.dialogueModule = true;
                s.talkToType = SimpleI.TalkToType.during;
                s.audioEventModule = true;
                s.eventOnEnable = s.eventOnDisable = "bell_ring";
            });

            var pinball = Interactable<SimpleI>("PinballMachine", village, new Vector2(-21, 0));
            Configure(pinball, s =>
            {
                s.loadSceneModule = true;
                s.sceneName = "Pinball";
                s.missionModule = true;
                // Array.Find returns null when no mission in the list has the id "Find_Pinball".
                s.mission = System.Array.Find(ExplorationBase.Missions, m => m.id == "Find_Pinball");
            });

            var gate = Interactable<SimpleI>("Gate", village, new Vector2(-24, 0));
            Configure(gate, s =>
            {
                s.teleportModule = true;
                // The gate's target names the House location and the "HouseEntrance" behaviour
                // placed there; the house door's target names "VillageGate" below.
                s.teleportationTarget = Target("IntoHouse", "House", "HouseEntrance");
            });
            // Placed at x -22.5 on the path, 1.5 units east of the gate.
            Add<TeleportationTargetBehaviour>("VillageGate", village, t => t.teleportationTargetName = "VillageGate")
                .transform.localPosition = new Vector3(-22.5f, 0);

            var house = Location("House", root.transform);
            // The house sits 40 units up so its walls, at local x ±4, stay well apart from the
            // village.
            house.localPosition = new Vector3(0, 40);
            Wall("HouseEastWall", house, new Vector2(4, 0), new Vector2(1, 8));
            Wall("HouseWestWall", house, new Vector2(-4, 0), new Vector2(1, 8));
            Add<TeleportationTargetBehaviour>("HouseEntrance", house, t => t.teleportationTargetName = "HouseEntrance");
            var door = Interactable<SimpleI>("HouseDoor", house, new Vector2(2, 0));
            Configure(door, s =>
            {
                s.teleportModule = true;
                s.teleportationTarget = Target("OutOfHouse", "Village", "VillageGate");
            });
        }

        /// <summary>A location's objects: shown only while it is the current location.</summary>
        public static Transform Location(string location, Transform parent)
        {
            var go = Go(location, parent);
            // The location name is written into ObjectLocation's _myLocation through Set.
            Add<ObjectLocation>(go, o => Set(o, "_myLocation", location));
            return go.transform;
        }

        /// <summary>A static wall on the Default layer (what the player's collision check and the physics stop at).</summary>
        public static void Wall(string name, Transform parent, Vector2 position, Vector2 size)
        {
            var wall = Sprite2D(name, parent, name, position);
            // A solid, non-trigger collider whose size is set apart from the sprite; the sprite is
            // looked up by the wall's name.
            wall.gameObject.AddComponent<BoxCollider2D>().size = size;
        }

        /// <summary>A ground area on the Surface layer; its name is the footstep material.</summary>
        static void Surface(string material, Transform parent, Vector2 position, Vector2 size)
        {
            var go = Go(material, parent);
            go.layer = LayerMask.NameToLayer("Surface");
            go.transform.localPosition = position;
            // A trigger, so the surface does not block movement.
            Add<BoxCollider2D>(go, c => { c.isTrigger = true; c.size = size; });
        }

        /// <summary>
        /// An interactable standing just north of the path at x, its sprite and LookAt, with the trigger on the yarn
        /// layer that the player's interact query finds (2.4 units wide, over the path).
        /// </summary>
        public static T Interactable<T>(string name, Transform parent, Vector2 onPath) where T : MonoBehaviour
        {
            var go = Go(name, parent);
            go.layer = Characters.YarnLayer;
            // The object is raised 1 above the path point, and the collider's -1 offset brings the
            // trigger back onto the path. For the well at (-3, 0), the trigger covers x -4.2..-1.8
            // and y -1..1.
            go.transform.localPosition = onPath + new Vector2(0, 1f);
            Add<BoxCollider2D>(go, c => { c.isTrigger = true; c.offset = new Vector2(0, -1f); c.size = new Vector2(2.4f, 2f); });
            Sprite2D("Sprite", go.transform, name);
            // The LookAt point sits 1 above the object, which is 2 above the path point.
            Add<LookAt>("LookAt", go.transform).transform.localPosition = new Vector3(0, 1f);
            // The component of type T is added last, after the layer, collider, sprite and LookAt
            // are in place.
            return go.AddComponent<T>();
        }

        /// <summary>Sets a SimpleI's modules (strings empty, as the inspector leaves them).</summary>
        public static void Configure(SimpleI simple, System.Action<SimpleI> setup)
        {
            // Strings are reset first and setup runs last, so any value setup assigns replaces
            // these defaults.
            simple.eventOnEnable = simple.eventOnDisable = simple.eventShowPoster = simple.eventHidePoster = simple.sceneName = "";
            // Reactors start as an empty array rather than null, for SimpleIs whose setup does not
            // set them.
            simple.reactors = new Reactor[0];
            setup(simple);
        }

        /// <summary>A full-screen poster: its canvas, a dimming underlay and the poster image.</summary>
        static (Canvas, Image) Poster(string name, Transform parent)
        {
            var canvas = Canvas(name, parent, 60);
            var underlay = Image("Underlay", canvas.transform, "PosterUnderlay");
            // The underlay starts fully transparent black.
            underlay.color = new Color(0, 0, 0, 0);
            // The poster image is looked up by the poster's own name, for example "NoticePoster".
            Image("Poster", canvas.transform, name);
            return (canvas, underlay);
        }

        /// <summary>
        /// The target names a location and a TeleportationTargetBehaviour, which must match a
        /// teleportationTargetName placed in that location.
        /// </summary>
        public static TeleportationTarget Target(string name, string location, string behaviour)
            => Asset<TeleportationTarget>(name, t =>
            {
                t.intoScene = "";
                t.outOfScene = "";
                t.intoLocation = location;
                t.teleportationTargetBehaviourName = behaviour;
            });
    }
}
