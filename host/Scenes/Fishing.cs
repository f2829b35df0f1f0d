using Cinemachine;
using MiniGames.Fishing;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The fishing game (M9): Frigg's rod on the pier with its hook and line, the water (tagged "Water" for the hook)
    /// under the air (tagged "Air" for the catches), the seabed; four beers on their rope, fish, crabs on the seabed and
    /// a boot to hook; the splash particles, the game's audio and dialogue, and the game that ends after the fourth beer.
    /// The water line is y = 0, the seabed top y = -4.5; the rod's tip (-4.1, 3.8) holds the hook; a full charge throws to x = 8.
    /// </summary>
    public static class Fishing
    {
        [Scene("Fishing")]
        public static void Build()
        {
            var root = Go("Fishing");
            // The view of the whole pond, which the dialogue camera takes over while Frigg speaks.
            Add<CinemachineVirtualCamera>("CM Fishing", root.transform, v =>
            {
                v.transform.position = new Vector3(0, 0, -10);
                v.m_Lens = new LensSettings(40f, 5f, 0.1f, 5000f);
                v.m_Priority = 10;
            });
            Characters.Npc("Frigg", root.transform, new Vector3(-7.2f, 0.6f), false);
            Zone("Water", root.transform, new Vector2(0, -2.5f), new Vector2(20, 5));
            Zone("Air", root.transform, new Vector2(0, 4), new Vector2(20, 8));
            Add<BoxCollider2D>("Seabed", root.transform, c => { c.size = new Vector2(20, 1); c.transform.localPosition = new Vector3(2, -5); });

            // The rod turns from leaning out over the water (-40°) to upright as the throw charges; its tip holds the hook.
            var rod = Add<Rigidbody2D>("Rod", root.transform, r => r.bodyType = RigidbodyType2D.Kinematic);
            rod.transform.localPosition = new Vector3(-6, 1.5f);
            rod.transform.rotation = Quaternion.Euler(0, 0, -40);
            Sprite2D("Sprite", rod.transform, "fishing_rod", new Vector3(0, 1.5f));
            var tip = Go("Tip", rod.transform).transform;
            tip.localPosition = new Vector3(0, 3);
            rod.gameObject.AddComponent<FishingRod>();

            var hookGo = Go("Hook", root.transform);
            hookGo.tag = "Hook";
            hookGo.transform.position = tip.position;
            Sprite2D("Sprite", hookGo.transform, "fishing_hook");
            Add<Rigidbody2D>(hookGo);
            Add<CircleCollider2D>(hookGo, c => c.radius = 0.15f);
            var rodJoint = Add<HingeJoint2D>(hookGo, j =>
            {
                j.autoConfigureConnectedAnchor = false;
                j.connectedBody = rod;
                j.connectedAnchor = tip.localPosition;
            });
            var reelAnchor = Go("ReelAnchor", hookGo.transform).transform;
            reelAnchor.localPosition = new Vector3(0, 0.1f);
            var hook = Add<FishingHook>(hookGo, h =>
            {
                h.throwableGravity = 1; h.throwableLinearDrag = 0; h.throwableAngularDrag = 1;
                h.rodJoint = rodJoint;
                h.minimumCharge = 0.25f; h.chargeTime = 1;
                h.throwTime = 0.3f; h.throwForce = new Vector2(620, 380); h.throwTorque = 0.5f;
                h.reelForceWater = 1200; h.reelForceAir = 2500; h.reelAnchor = reelAnchor; h.rodPosition = tip; h.distToThrowable = 0.6f;
                h.overWaterGravity = 1; h.overWaterLinearDrag = 0.8f; h.overWaterAngularDrag = 1;
                h.underWaterGravity = 0.4f; h.underWaterLinearDrag = 3; h.underWaterAngularDrag = 3;
            });

            var line = Add<LineRenderer>("Line", root.transform);
            Add<FishingRope>(line.gameObject, r =>
            {
                r.hookPosition = reelAnchor; r.rodPosition = tip; r.pointCount = 12;
                r.lerpAmountLoose = 0.2f; r.lerpAmountTight = 0.4f;
            });

            // The four beers float on a rope: its points 1, 3, 5, 7 follow them until a beer is pulled off.
            var beers = new Transform[4];
            for (int i = 0; i < 4; i++)
                beers[i] = Hookable("Beer" + (i + 1), "beer", root.transform, new Vector2(1.2f + 1.2f * i, -2), new Vector2(0.4f, 0.5f), 1, 0).transform;
            var beerRope = Add<LineRenderer>("BeerRope", root.transform, l =>
            {
                l.useWorldSpace = false;
                l.positionCount = 9;
                for (int i = 0; i < 9; i++) l.SetPosition(i, new Vector3(0.6f + 0.6f * i, -2));
            });
            Add<FishingBeerRope>(beerRope.gameObject, r =>
            {
                r.setPoints = new[] { 1, 3, 5, 7 };
                r.setTransforms = beers;
                r.velocityLimit = 2; r.angleLimit = 120; r.angleLerp = 0.2f;
            });

            Fish("Fish1", root.transform, new Vector2(6.5f, -1));
            Fish("Fish2", root.transform, new Vector2(1.8f, -3.4f));
            Crab("Crab1", root.transform, new Vector2(-0.5f, -4.3f));
            Crab("Crab2", root.transform, new Vector2(7.5f, -4.3f));
            Hookable("Boot", "boot", root.transform, new Vector2(-2, -4.25f), new Vector2(0.6f, 0.5f), 2, 1);

            var splash = Go("Splash", root.transform);
            splash.AddComponent<ParticleSystem>();
            Add<FishingParticles>(splash, p => p.height = 0);
            Add<FishingAudio>("FishingAudio", root.transform, a => a.hook = hook);
            Add<FishingDialogue>("FishingDialogue", root.transform, d => d.dialogueHangTime = 2);
            Add<FishingGame>("FishingGame", root.transform);
        }

        /// <summary>A trigger zone the hook and catches tell by its tag.</summary>
        static void Zone(string tag, Transform parent, Vector2 center, Vector2 size)
        {
            var go = Go(tag, parent);
            go.tag = tag;
            go.transform.localPosition = center;
            Add<BoxCollider2D>(go, c => { c.isTrigger = true; c.size = size; });
        }

        /// <summary>
        /// A catch: its body, the hinge (off until it is hooked) and the collider the hook catches it by, a sprite
        /// child, and the name its catch is counted and announced by. It floats with gravity <paramref name="gravity"/>
        /// in water and bobs by <paramref name="drift"/>.
        /// </summary>
        static FishingHookable Hookable(string name, string hookableName, Transform parent, Vector2 position, Vector2 size,
            float mass, float gravity, float drift = 3, string sprite = null)
        {
            var go = Go(name, parent);
            go.transform.localPosition = position;
            Sprite2D("Sprite", go.transform, sprite ?? hookableName);
            Add<Rigidbody2D>(go, r => r.mass = mass);
            Add<HingeJoint2D>(go, j => j.enabled = false);
            var collider = Add<BoxCollider2D>(go, c => c.size = size);
            var hookable = Add<FishingHookable>(go, h =>
            {
                h.hookableName = hookableName;
                h.driftAmount = drift; h.driftFreq = 1.5f; h.randomFreq = 0.5f;
                h.hookedLinearDrag = 3; h.hookedAngularDrag = 3; h.hookedGravity = 0.3f;
                h.hookedAirLinearDrag = 1.5f; h.hookedAirAngularDrag = 1; h.hookedAirGravity = 1;
                h.notHookedLinearDrag = 2; h.notHookedAngularDrag = 2;
                h.notHookedAirLinearDrag = 0.2f; h.notHookedAirAngularDrag = 1; h.notHookedAirGravity = 1;
                h.notHookedGravity = gravity;
                h.hookCollider = collider;
            });
            return hookable;
        }

        static void Fish(string name, Transform parent, Vector2 position)
        {
            var hookable = Hookable(name, "fish", parent, position, new Vector2(0.7f, 0.3f), 1, 0, 0, "fish_idle");
            Add<FishingFish>(hookable.gameObject, f =>
            {
                f.swimCooldown = 1.5f; f.swimCooldownRandom = 0.5f;
                f.hookedSwimCooldown = 0.6f; f.hookedSwimCooldownRandom = 0.1f;
                f.swimImpulse = 1; f.swimImpulseRandom = 0.2f; f.hookedSwimImpulse = 1.5f;
                f.swimsUntilSwitch = 3; f.stabilizingTorque = 2; f.hookedStabilizingTorque = 1;
                f.reelPullsToFallOff = 4; f.preferredHeightWeight = 10;
                f.swimSprite = Sprite.Placeholder("fish_swim"); f.idleSprite = Sprite.Placeholder("fish_idle");
                f.swimSpriteTime = 0.3f;
            });
        }

        static void Crab(string name, Transform parent, Vector2 position)
        {
            var hookable = Hookable(name, "crab", parent, position, new Vector2(0.6f, 0.4f), 1, 1, 0, "crab_idle");
            Add<FishingCrab>(hookable.gameObject, c =>
            {
                c.jumpForce = new Vector2(100, 350); c.jumpVicinity = 2.5f; c.jumpTime = 1;
                c.stabilizingTorque = 2;
                c.idleSprite = Sprite.Placeholder("crab_idle"); c.jumpSprite = Sprite.Placeholder("crab_jump"); c.fallSprite = Sprite.Placeholder("crab_fall");
            });
        }
    }
}
