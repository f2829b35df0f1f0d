/*
 * Builds the squirrel trap scene from SceneKit helpers, all under one Board object. Build first
 * adds the background, the TimeStopper and the play area. It then adds the out-of-area trigger
 * zones and three tray makers, each handed a part prefab from Part. Next it wires the game, the
 * seal and the instructions panel together, and adds the ball producer, the scale, the pit and the
 * hand. The seal is created before the scale because the scale keeps a reference to it, and the
 * hand gets the same TimeStopper made at the start. Filters built by Only decide what each query
 * sees: parts look at triggers on the obstruct layer, while the producer and the scale look only
 * at non-trigger colliders on the ball layer.
 */
using System.Collections.Generic;
using MiniGames.Squirrel;
using UnityEngine;
using UnityEngine.Rendering;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The squirrel trap (M5): a board with the hand, three part makers in the tray below the play area (out of it: a part
    /// dropped there is destroyed), a ball producer at the top left, the scale at the right that a well-led ball springs,
    /// the seal to squeeze, a pit that clears fallen balls, and the instructions panel.
    /// Layout: play area x -9..9, y -3..5; the tray y -5..-3. A ball falls from (-6,4) moving right at 4/s and misses the
    /// scale (x 1.5..4.5 at y -1) unless a part catches it at about y 0, x -2.2..-0.6 and lets it roll off its right end.
    /// </summary>
    public static class SquirrelTrap
    {
        /// <summary>
        /// Both layer properties call NameToLayer on every read rather than caching the index.
        /// </summary>
        static int BallLayer => LayerMask.NameToLayer("SquirrelBall");
        static int ObstructLayer => LayerMask.NameToLayer("SquirrelObstruct");

        [Scene("SquirrelTrap")]
        public static void Build()
        {
            var board = Go("Board");
            Sprite2D("Background", board.transform, "squirrel_background");

            // Kept in a local because Hand, called last, needs this same instance.
            var timeStopper = Add<TimeStopper>("TimeStopper", board.transform);
            // The parts list starts empty and non-null, and maxParts matches the three makers
            // built below.
            Add<SquirrelPlayArea>("PlayArea", board.transform, a => { a.maxParts = 3; a.parts = new List<SquirrelObjectMover>(); });
            // Out of the play area: the tray, the sides and the top.
            Zone("Tray", board.transform, new Vector2(0, -4.5f), new Vector2(20, 3));
            // Spans from centre and size: Left covers x -11..-9 and Right 9..11, so each starts at
            // the play area's edge. Top covers y 5..7, and Tray covers y -6..-3 over x -10..10.
            Zone("Left", board.transform, new Vector2(-10, 1), new Vector2(2, 12));
            Zone("Right", board.transform, new Vector2(10, 1), new Vector2(2, 12));
            Zone("Top", board.transform, new Vector2(0, 6), new Vector2(20, 2));

            // The makers sit in the tray band at y -4, 3 units apart. Straight passes no extra
            // builder, so Part's extra?.Invoke does nothing for it.
            Maker("Straight", board.transform, new Vector2(-1.5f, -4), Part("Straight", new Vector2(4, 0.3f), null));
            Maker("Launcher", board.transform, new Vector2(1.5f, -4), Part("Launcher", new Vector2(1.5f, 0.3f), go =>
            {
                // The spring sprite sits 0.3 above the part's centre, and the launcher component
                // is given its transform.
                var spring = Sprite2D("Spring", go.transform, "squirrel_spring", new Vector3(0, 0.3f, 0));
                Add<SquirrelLauncher2>(go, l => l.springSprite = spring.transform);
            }));
            // The Mill method is passed as the extra builder, so the wheel rig is added inside the
            // Mill prefab.
            Maker("Mill", board.transform, new Vector2(4.5f, -4), Part("Mill", new Vector2(0.6f, 0.6f), Mill));

            // The game is created before the seal because Seal stores it in squirrelGame; the seal
            // is then assigned back to game.seal, closing the two-way link.
            var game = Add<SquirrelTrapGame>("SquirrelTrapGame", board.transform);
            var seal = Seal(board.transform, game);
            game.seal = seal;
            game.instructionsPanel = Instructions();

            Producer(board.transform);
            Scale(board.transform, seal);
            Add<SquirrelDestroyer>("Pit", board.transform, d =>
            {
                // At y -8, this 30 by 2 trigger spans y -9..-7 and x -15..15, below the tray
                // zone's bottom edge at -6.
                d.transform.position = new Vector3(0, -8, 0);
                Add<BoxCollider2D>(d.gameObject, c => { c.isTrigger = true; c.size = new Vector2(30, 2); });
            });

            Hand(board.transform, timeStopper);
        }

        /// <summary>
        /// Every zone is a trigger on the obstruct layer, named with an "Outside" prefix, and
        /// placed in world position.
        /// </summary>
        static void Zone(string name, Transform parent, Vector2 position, Vector2 size)
        {
            var go = Go("Outside" + name, parent);
            go.layer = ObstructLayer;
            go.transform.position = position;
            Add<BoxCollider2D>(go, c => { c.isTrigger = true; c.size = size; });
        }

        /// <summary>
        /// The mask keeps just one layer's bit; for layer 8 it is 1 &lt;&lt; 8 = 256. The triggers
        /// flag decides whether trigger colliders on that layer count.
        /// </summary>
        static ContactFilter2D Only(int layer, bool triggers) => new ContactFilter2D { useTriggers = triggers, useLayerMask = true, layerMask = 1 << layer };

        /// <summary>A part prefab: sorting group, solid collider (balls roll on it), its sprite, the mover; extra makes it a launcher or a mill.</summary>
        static GameObject Part(string type, Vector2 size, System.Action<GameObject> extra) => Engine.BuildAsset(() =>
        {
            // The object is named by type, and the lowercased type picks its assets: "Straight"
            // gives sprite "squirrel_straight" and audio event "sq_game_ball_hit_straight".
            var go = Go(type);
            go.AddComponent<SortingGroup>();
            // Not a trigger, so balls collide with and roll on the part.
            var collider = Add<BoxCollider2D>(go, c => c.size = size);
            var sprite = Sprite2D("Sprite", go.transform, "squirrel_" + type.ToLowerInvariant());
            Add<AudioEventWhenHit>(go, a => a.audioEvent = "sq_game_ball_hit_" + type.ToLowerInvariant());
            // Runs before the mover is added, so launcher or mill components are already on the
            // object when SquirrelObjectMover is configured.
            extra?.Invoke(go);
            Add<SquirrelObjectMover>(go, m =>
            {
                m._collider = collider;
                // Triggers are included because every out-of-area zone is a trigger on this layer.
                m.obstructFilter = Only(ObstructLayer, true);
                m.spriteRenderers = new[] { sprite };
                m.type = type;
            });
            return go;
        });

        /// <summary>The mill's wheel: a dynamic body hinged at its centre to a kinematic target that turns; the wheel's motor follows it.</summary>
        static void Mill(GameObject go)
        {
            var wheel = Go("Wheel", go.transform);
            // The wheel's centre is 0.8 above the part's centre, and its 0.6 radius puts its
            // lowest point 0.2 above that centre.
            wheel.transform.localPosition = new Vector3(0, 0.8f, 0);
            var target = Add<Rigidbody2D>("WheelTarget", go.transform, r => r.bodyType = RigidbodyType2D.Kinematic);
            // The target copies the wheel's local position so the hinge's connected anchor,
            // auto-configured by default, falls at the wheel's centre.
            target.transform.localPosition = wheel.transform.localPosition;
            Add<SquirrelWheelTarget>(target.gameObject);
            Sprite2D("Sprite", wheel.transform, "squirrel_wheel");
            Add<CircleCollider2D>(wheel, c => c.radius = 0.6f);
            // Only the wheel is dynamic; the kinematic target is not pushed by it.
            var body = Add<Rigidbody2D>(wheel, r => r.mass = 10);
            var joint = Add<HingeJoint2D>(wheel, j => j.connectedBody = target);
            // This component is placed on the part root, not on the wheel, and is given the joint
            // and both bodies.
            Add<SquirrelWheel>(go, w =>
            {
                w.wheelJoint = joint;
                w.targetRigidbody = target;
                w.wheelRigidbody = body;
                w.targetSpeed = 90;
                w.catchUpSpeed = 1;
            });
        }

        static void Maker(string type, Transform parent, Vector2 position, GameObject prefab)
        {
            var go = Go(type + "Maker", parent);
            go.transform.position = position;
            go.AddComponent<SortingGroup>();
            // The 1.5 by 1.5 trigger is the maker's grab area; the ghost sprite name follows the
            // lowercased type, so "Mill" gives "squirrel_mill_ghost".
            Add<BoxCollider2D>(go, c => { c.isTrigger = true; c.size = new Vector2(1.5f, 1.5f); });
            var ghost = Sprite2D("Ghost", go.transform, "squirrel_" + type.ToLowerInvariant() + "_ghost");
            Add<SquirrelPrefabMaker>(go, m =>
            {
                m.ghostSprite = ghost.gameObject;
                m.spriteRenderers = new[] { ghost };
                m.prefab = prefab;
                m.type = type;
            });
        }

        static SquirrelSeal Seal(Transform parent, SquirrelTrapGame game)
        {
            var go = Go("Seal", parent);
            // At (7.5, 3.5), near the top right of the play area.
            go.transform.position = new Vector3(7.5f, 3.5f, 0);
            go.AddComponent<SortingGroup>();
            Add<BoxCollider2D>(go, c => { c.isTrigger = true; c.size = new Vector2(1.5f, 1.5f); });
            var sprite = Sprite2D("Sprite", go.transform, "seal_rest");
            return Add<SquirrelSeal>(go, s =>
            {
                s.squirrelGame = game;
                s.sealSprite = sprite;
                s.sprites = new[] { Sprite.Placeholder("seal_rest"), Sprite.Placeholder("seal_squeezed") };
            });
        }

        static SquirrelInstructions Instructions()
        {
            // The canvas has a null parent, so it is a root object outside the board, sorted at
            // 20.
            var canvas = Canvas("SquirrelInstructions", null, 20);
            var group = Add<CanvasGroup>(canvas.gameObject);
            Text("Text", canvas.transform, "Hold A to carry parts from the tray. B clears the balls.");
            return Add<SquirrelInstructions>(canvas.gameObject, i => i.canvasGroup = group);
        }

        static void Producer(Transform parent)
        {
            var go = Go("BallProducer", parent);
            go.transform.position = new Vector3(-6, 4, 0);
            // The finder is a 0.4-radius trigger at the spawn point (-6, 4).
            var finder = Add<CircleCollider2D>("BallFinder", go.transform, c => { c.isTrigger = true; c.radius = 0.4f; });
            var ball = Engine.BuildAsset(() =>
            {
                var b = Go("Ball");
                b.tag = "MiniGame/Ball";
                // The ball's layer is what both the producer's and the scale's filters select; its
                // collider is not a trigger, which those filters need since they exclude triggers.
                b.layer = BallLayer;
                var sprite = Sprite2D("Sprite", b.transform, "squirrel_nut");
                Add<Rigidbody2D>(b);
                Add<CircleCollider2D>(b, c => c.radius = 0.25f);
                Add<SquirrelBall>(b, s => { s.spriteRenderer = sprite; s.sprites = new[] { Sprite.Placeholder("squirrel_nut"), Sprite.Placeholder("squirrel_acorn") }; });
                return b;
            });
            Add<SquirrelBallProducer>(go, p =>
            {
                // An impulse of (4, 0) starts each ball moving right, with a small negative
                // angular impulse.
                p.impulse = new Vector2(4, 0);
                p.angularImpulse = -0.1f;
                p.cooldown = 1f;
                p.spawnPoint = go.transform;
                p.ballFinder = finder;
                p.obstructFilter = Only(BallLayer, false);
                p.ballPrefab = ball;
            });
        }

        static void Scale(Transform parent, SquirrelSeal seal)
        {
            var go = Go("Scale", parent);
            go.transform.position = new Vector3(3, -1, 0);
            // The sensor spans x 1.5..4.5 and y -1.5..-0.5. The solid plate below it, centred at y
            // -1.6, spans y -1.7..-1.5, so a 0.25 ball resting on the plate has its centre at
            // -1.25, inside the sensor.
            var sensor = Add<BoxCollider2D>(go, c => { c.isTrigger = true; c.size = new Vector2(3, 1); });
            var plate = Sprite2D("Plate", go.transform, "squirrel_scale", new Vector3(0, -0.6f, 0));
            Add<BoxCollider2D>(plate.gameObject, c => c.size = new Vector2(3, 0.2f));
            // The trap box is at world (5, -0.5) and the snare at (5, 0), to the right of the
            // plate.
            var box = Sprite2D("TrapBox", go.transform, "squirrel_trapbox", new Vector3(2, 0.5f, 0));
            var snare = Sprite2D("Snare", go.transform, "snare_set", new Vector3(2, 1, 0));
            Add<SquirrelScale>(go, s =>
            {
                s._collider = sensor;
                s.seal = seal;
                s.scale = plate.transform;
                s.trapBox = box.transform;
                s.filter = Only(BallLayer, false);
                s.snareRenderer = snare;
                s.snareSprite = new[] { Sprite.Placeholder("snare_set"), Sprite.Placeholder("snare_sprung") };
            });
        }

        static void Hand(Transform parent, TimeStopper timeStopper)
        {
            var go = Go("Hand", parent);
            var sprite = Sprite2D("Sprite", go.transform, "hand_open");
            var collider = Add<CircleCollider2D>(go, c => { c.isTrigger = true; c.radius = 0.3f; });
            Add<SquirrelHand>(go, h =>
            {
                h.handOpen = Sprite.Placeholder("hand_open");
                h.handClosed = Sprite.Placeholder("hand_closed");
                h.handRenderer = sprite;
                h.timeStopper = timeStopper;
                // No layer mask, but triggers included, so the hand's query sees trigger colliders
                // on any layer, such as makers, zones and the seal.
                h.contactFilter = new ContactFilter2D { useTriggers = true };
                h.handCollider = collider;
                h.accelSpeedMin = 0.5f;
                h.accelRate = 2;
                h.deaccelRate = 2;
                h.animationCurve = Curve(0, 0, 1, 1);
                h.handRotateAmount = 10;
                h.handRotateLerp = 0.2f;
                // These limits cover x -9..9 and y -5..5, the play area plus the tray.
                h.minPos = new Vector2(-9, -5);
                h.maxPos = new Vector2(9, 5);
            });
        }
    }
}
