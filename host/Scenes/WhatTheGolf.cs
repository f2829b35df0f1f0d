using System.Collections.Generic;
using Cinemachine;
using MiniGames.What;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// What the Golf (M11), seen from above on three walled courses side by side, each with its own camera and caddie:
    /// 1) the ball and the hole to its right; 2) the ball, the broken toaster to its right (its toast flies up into a
    /// bomb, whose blast throws the bottle beside it against the wall), the hole below the toaster's left side;
    /// 3) a shooter whose projectiles must break the house between it and the hole.
    /// </summary>
    public static class GolfScene
    {
        [Scene("WhatTheGolf")]
        public static void Build()
        {
            var stages = new[] { HoleStage(0), ToasterStage(20), ShooterStage(40) };

            var arrowGo = Go("Arrow");
            var red = Sprite2D("Red", arrowGo.transform, "golf_arrow_red");
            var arrow = Add<WhatArrow>(arrowGo, a =>
            {
                a.keyboardCurve = Curve(0, 0, 1, 0);
                a.growSpeed = 0.05f;
                a.redArrow = red.gameObject;
                a.cyoteTime = 0.1f;
            });
            var player = Add<WhatPlayer>("Player", null, p =>
            {
                p.arrow = arrow;
                p.deadzone = 0.2f;
                p.forceFactor = 14f;
                p.shotObjects = new List<GameObject>();
            });
            var fader = Add<WhatFader>(Sprite2D("Fader", null, "golf_fader").gameObject);
            Add<WhatConfetti>(Particles("Confetti"));
            Add<WhatParticleBreak>(Particles("ParticleBreak"));

            Add<WhatTheGolf>("WhatTheGolf", null, g =>
            {
                g.player = player;
                g.arrow = arrow;
                g.fader = fader;
                g.stages = stages;
            });
        }

        /// <summary>Stage 1: the ball, the hole 7 units to its right.</summary>
        static WhatStage HoleStage(float x)
        {
            var stage = Stage("Stage1", x, "GolfHole", true);
            stage.golfable = Ball(stage.transform, new Vector2(-4, 0));
            stage.hole = Hole(stage, new Vector2(3, 0));
            return stage;
        }

        /// <summary>Stage 2: the toaster right of the ball, the bomb above the toaster and the bottle beside the bomb; the hole under the spot where the ball stops at the toaster.</summary>
        static WhatStage ToasterStage(float x)
        {
            var stage = Stage("Stage2", x, "GolfToaster", true);
            var root = stage.transform;
            stage.golfable = Ball(root, new Vector2(-5, 0));

            var toaster = Go("Toaster", root);
            toaster.transform.localPosition = new Vector3(-1.5f, 0);
            Add<BoxCollider2D>(toaster);
            var spawn = Go("ToastSpawn", toaster.transform);
            spawn.transform.localPosition = new Vector3(0, 0.8f);
            var sprite = Sprite2D("Sprite", toaster.transform, "golf_toaster").gameObject;
            var lever = Sprite2D("Switch", toaster.transform, "golf_toaster_switch", new Vector3(0.4f, 0.2f)).gameObject;
            Add<WhatToasterFix>(toaster, t =>
            {
                t.toastPrefab = Engine.BuildAsset(() => Body("Toast", null, "golf_toast", 0.5f, new Vector2(0.4f, 0.4f)));
                t.switchObject = lever;
                t.sprite = sprite;
                t.toastSpawnPoint = spawn.transform;
                t.initialToastImpulse = new Vector2(0, 6);
            });

            var bomb = Sprite2D("Bomb", root, "golf_bomb", new Vector3(-1.5f, 3)).gameObject;
            Add<BoxCollider2D>(bomb, c => c.size = new Vector2(0.8f, 0.8f));
            Add<WhatBomb>(bomb, b => b.explosion = Engine.BuildAsset(Explosion));

            var bottle = Body("Bottle", root, null, 1f, new Vector2(0.5f, 1f));
            bottle.transform.localPosition = new Vector3(0.5f, 3);
            Breakable(bottle, "Bottle", 4f);

            stage.hole = Hole(stage, new Vector2(-2.25f, -3));
            return stage;
        }

        /// <summary>Stage 3: the shooter on the left, a house in the way, the hole on the right.</summary>
        static WhatStage ShooterStage(float x)
        {
            var stage = Stage("Stage3", x, "GolfShooter", false);
            var root = stage.transform;
            stage.shooterStage = true;
            stage.shooterGhost = Add<WhatShooterGhost>(Sprite2D("Shooter", root, "golf_shooter", new Vector3(-6, 0)).gameObject);
            stage.shooterPosition = Go("ShooterPosition", root).transform;
            stage.shooterPosition.localPosition = new Vector3(-5.5f, 0);
            stage.shooterObject = Engine.BuildAsset(() => Projectile(null).gameObject);
            // The first projectile waits hidden at the shooter, as every reload does.
            stage.golfable = Projectile(stage.shooterPosition);
            stage.golfable.gameObject.SetActive(false);

            // A house breaks only from a golfable's hit; its wall is the intact model's collider, so the broken house lets shots through.
            var house = Add<Rigidbody2D>("House", root, r => r.bodyType = RigidbodyType2D.Kinematic).gameObject;
            house.transform.localPosition = new Vector3(-1, 0);
            Breakable(house, "House", 3f);
            Add<BoxCollider2D>(house.GetComponent<WhatBreakable>().undestroyedObject, c => c.size = new Vector2(1.5f, 1.5f));

            stage.hole = Hole(stage, new Vector2(4, 0));
            return stage;
        }

        /// <summary>A stage: its walled course ("Course", whose hits shake the camera harder), its camera (off until its turn) with the caddie who speaks there.</summary>
        static WhatStage Stage(string name, float x, string node, bool twoLines)
        {
            var root = Go(name);
            root.transform.position = new Vector3(x, 0);
            var course = Sprite2D("Course", root.transform, "golf_course").gameObject;
            foreach (var (offset, size) in new[] { (new Vector2(0, 5), new Vector2(18, 1)), (new Vector2(0, -5), new Vector2(18, 1)),
                (new Vector2(-8.5f, 0), new Vector2(1, 10)), (new Vector2(8.5f, 0), new Vector2(1, 10)) })
            {
                var wall = course.AddComponent<BoxCollider2D>();
                wall.offset = offset;
                wall.size = size;
            }

            var camGo = Go(name + "Camera", root.transform, false);
            camGo.transform.localPosition = new Vector3(0, 0, -10);
            Add<CinemachineVirtualCamera>(camGo, v => { v.m_Lens = new LensSettings(40f, 5f, 0.1f, 5000f); v.m_Priority = 50; });
            camGo.AddComponent<WhatCamera>();
            Caddie(camGo.transform);

            return Add<WhatStage>(root, s => { s.stageCamera = camGo.GetComponent<WhatCamera>(); s.dialogueNode = node; s.twoLinesOfDialogue = twoLines; });
        }

        /// <summary>The caddie who speaks the stage's lines, in the corner of the stage's view (a dialogue agent with a bubble anchor and a look-at).</summary>
        static void Caddie(Transform camera)
        {
            var agent = Sprite2D("Caddie", camera, "golf_caddie", new Vector3(-6.5f, 3, 10)).gameObject;
            var anchor = Ui("SpeechBubbleAnchor", agent.transform);
            anchor.transform.localPosition = new Vector3(0.5f, 0.5f);
            anchor.AddComponent<SpeechBubbleAnchor>();
            Add<LookAt>("LookAt", agent.transform);
            agent.AddComponent<DialogueAgent>();
        }

        /// <summary>The golf ball, rolling on the lawn (no gravity from above), its sprite spinning with it and its shadow beside it (gone with it into the hole).</summary>
        static WhatGolfable Ball(Transform stage, Vector2 position)
        {
            var ball = Golfable("Ball", stage, "GolfBall", "golf_ball", 0.25f, 1.5f);
            ball.transform.localPosition = position;
            Add<WhatSpinner>(ball.spriteObject, s => s.spinFactor = 20f);
            Add<WhatShadow>(Sprite2D("Shadow", ball.transform, "golf_ball_shadow").gameObject, s =>
            {
                s.ballShaped = true;
                s.target = ball.transform;
                s.offset = new Vector3(0.08f, -0.08f);
            });
            return ball;
        }

        static WhatGolfable Projectile(Transform parent) => Golfable("Projectile", parent, "Bullet", "golf_projectile", 0.2f, 0.5f);

        static WhatGolfable Golfable(string name, Transform parent, string type, string sprite, float radius, float drag)
        {
            var go = Go(name, parent);
            Add<Rigidbody2D>(go, r => { r.gravityScale = 0; r.angularDrag = 1; });
            Add<CircleCollider2D>(go, c => c.radius = radius);
            var spriteGo = Sprite2D("Sprite", go.transform, sprite).gameObject;
            return Add<WhatGolfable>(go, g =>
            {
                g.type = type;
                g.spriteObject = spriteGo;
                g.bumpynessChance = 60;
                g.bumpynessMaxStrength = 0.02f;
                g.maxRandomRotationForce = 0.02f;
                g.lowSpeedThreshold = 0.5f;
                g.highSpeedDrag = drag;
                g.lowSpeedDrag = 5f;
            });
        }

        /// <summary>A loose thing on the lawn: a body without gravity and a box, with its sprite (if any).</summary>
        static GameObject Body(string name, Transform parent, string sprite, float mass, Vector2 size)
        {
            var go = sprite != null ? Sprite2D(name, parent, sprite).gameObject : Go(name, parent);
            Add<Rigidbody2D>(go, r => { r.gravityScale = 0; r.drag = 1; r.mass = mass; });
            Add<BoxCollider2D>(go, c => c.size = size);
            return go;
        }

        /// <summary>A breakable: its intact and broken models (the broken one hidden), breaking at a hit faster than breakForce.</summary>
        static void Breakable(GameObject go, string type, float breakForce)
        {
            var intact = Sprite2D("Intact", go.transform, "golf_" + type.ToLowerInvariant()).gameObject;
            var broken = Sprite2D("Broken", go.transform, "golf_" + type.ToLowerInvariant() + "_broken").gameObject;
            broken.SetActive(false);
            Add<WhatBreakable>(go, b =>
            {
                b._rigidbody = go.GetComponent<Rigidbody2D>();
                b.undestroyedObject = intact;
                b.destroyedObject = broken;
                b.type = type;
                b.breakForce = breakForce;
            });
        }

        /// <summary>The hole (a solid cup: a ball touching it drops in) with its flag.</summary>
        static WhatHole Hole(WhatStage stage, Vector2 position)
        {
            var go = Sprite2D("Hole", stage.transform, "golf_hole", position).gameObject;
            Add<CircleCollider2D>(go, c => c.radius = 0.4f);
            var flag = Sprite2D("Flag", go.transform, "golf_flag", new Vector3(0, 0.6f)).gameObject;
            return Add<WhatHole>(go, h => { h.stage = stage; h.flag = flag; });
        }

        /// <summary>The bomb's blast: a short push away from its centre on what it overlaps, its puddle animation.</summary>
        static GameObject Explosion()
        {
            var go = Sprite2D("Explosion", null, "golf_explosion").gameObject;
            Add<CircleCollider2D>(go, c => { c.isTrigger = true; c.radius = 2.5f; });
            var effector = Add<PointEffector2D>(go, e => e.forceMagnitude = 150f);
            var animator = Add<Animator>(go);
            Add<WhatExplosion>(go, e => { e.sprite = go.GetComponent<SpriteRenderer>(); e.animator = animator; e.effector = effector; });
            return go;
        }

        static GameObject Particles(string name)
        {
            var go = Go(name);
            Add<ParticleSystem>(go, p => { var main = p.main; main.playOnAwake = false; main.loop = false; main.duration = 1f; });
            return go;
        }
    }
}
