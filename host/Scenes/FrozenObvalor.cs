/*
 * Builds the FrozenObvalor scene under one root: background and shadow sprites, a head layer with
 * two eyes, two lift points and a speaking agent, two hands under a shared sorting group, moving
 * scenery with shadow togglers, three flickering backgrounds, four particle systems and a blink
 * circle. Layer indices for pokable, liftable and head objects are looked up once and passed down.
 * The FrozenObvalor component is added last and handed a reference to each part, so every object
 * it reads already exists.
 */
using MiniGame.FrozenObvalor;
using UnityEngine;
using UnityEngine.Rendering;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The frozen statue (M20): Obvalor's head with its eyes, the spot under its chin where the hands hook on, the
    /// two hands steered by the stick, the walk (scenery, flickering backgrounds, shadows, particles, the blink),
    /// as FrozenObvalor and its helpers read them. The head spans x -2..2, y 0.5..3.5; the eyes are at (+-0.8, 2.5);
    /// the lift points at (+-1.2, 0.3); the right hand starts at (2.5, -1), the left one (enabled later) at (-2.5, -1.5).
    /// </summary>
    public static class FrozenObvalorScene
    {
        [Scene("FrozenObvalor")]
        public static void Build()
        {
            var root = Go("FrozenObvalor");
            // Each index is set on a collider's GameObject here and also passed to Arm, which
            // turns it into a mask for the hands' queries.
            int pokable = LayerMask.NameToLayer("FrozenPokable");
            int liftable = LayerMask.NameToLayer("FrozenLiftable");
            int head = LayerMask.NameToLayer("FrozenHead");

            var backgroundLayer = Go("BackgroundLayer", root.transform);
            var background = Sprite2D("Background", backgroundLayer.transform, "obvalor_background");
            var shadow = Sprite2D("Shadow", root.transform, "obvalor_shadow");
            var handRshadow = Sprite2D("HandRShadow", root.transform, "obvalor_hand_r_shadow");
            var handLshadow = Sprite2D("HandLShadow", root.transform, "obvalor_hand_l_shadow");
            var flowers = Sprite2D("Flowers", root.transform, "obvalor_flowers").gameObject;

            var headLayer = Go("HeadLayer", root.transform);
            // Everything in the head is placed relative to this offset: with the root at the
            // origin, the 4 by 3 collider spans y 0.5 to 3.5, an eye at local y 0.5 lands at y 2.5
            // and a lift point at local y -1.7 lands at y 0.3.
            headLayer.transform.localPosition = new Vector3(0, 2);
            Sprite2D("Head", headLayer.transform, "obvalor_head");
            Add<BoxCollider2D>("HeadCollider", headLayer.transform, c => { c.size = new Vector2(4, 3); c.gameObject.layer = head; });
            var eyeR = Eye("EyeR", headLayer.transform, new Vector3(-0.8f, 0.5f), pokable);
            var eyeL = Eye("EyeL", headLayer.transform, new Vector3(0.8f, 0.5f), pokable);
            var liftR = LiftPoint("LiftPointR", headLayer.transform, new Vector3(1.2f, -1.7f), liftable);
            var liftL = LiftPoint("LiftPointL", headLayer.transform, new Vector3(-1.2f, -1.7f), liftable);
            // Obvalor speaks the lines of the scene.
            var speaker = Go("Obvalor", headLayer.transform);
            Add<LookAt>("LookAt", speaker.transform);
            Ui("SpeechBubbleAnchor", speaker.transform).AddComponent<SpeechBubbleAnchor>().transform.localPosition = new Vector3(1.5f, 1.5f);
            speaker.AddComponent<DialogueAgent>();

            var arms = Go("Arms", root.transform);
            // The SortingGroup makes both hands and their child sprites sort as one unit against
            // renderers outside Arms.
            arms.AddComponent<SortingGroup>();
            // Both shoulders sit far below the hands, at y -12, so a hand pointing away from its
            // shoulder stays close to upright.
            var rightArm = Arm("ArmR", arms.transform, new Vector3(2.5f, -1), new Vector3(3, -12), pokable, liftable, head);
            var leftArm = Arm("ArmL", arms.transform, new Vector3(-2.5f, -1.5f), new Vector3(-3, -12), pokable, liftable, head);
            // The left hand is built inactive, but FrozenObvalor still receives it as leftArm.
            leftArm.gameObject.SetActive(false);

            // The scenery the walk moves: rocks whose shadow versions the middle part turns on.
            var scenery = Go("Scenery", root.transform);
            // Rock belongs to the Shadows master, while BigRock gets its own master on itself and
            // the Rocks parent carries a MasterMasterShadowToggler with no settings made here.
            var rock = ShadowToggler("Rock", scenery.transform);
            var master = Add<MasterShadowToggler>("Shadows", root.transform, m => m.shadowTogglers = new[] { rock });
            var rocks = Go("Rocks", scenery.transform);
            var bigRock = ShadowToggler("BigRock", rocks.transform);
            Add<MasterShadowToggler>(bigRock.gameObject, m => m.shadowTogglers = new[] { bigRock });
            var rockMaster = Add<MasterMasterShadowToggler>(rocks);

            var walkAnimator = Add<Animator>("Walker", root.transform);
            // everythingMoving is the Scenery object, so the rocks placed under it are carried
            // along with it.
            var walking = Add<WalkingController>("WalkingController", root.transform, w =>
            {
                w.walkSpeed = 1;
                w.walkAnimator = walkAnimator;
                w.everythingMoving = scenery;
            });

            var backgrounds = Add<BackgroundController>("Backgrounds", root.transform);
            // The array is sized to three before the loop fills it; each flicker starts inactive,
            // uses sprite obvalor_background_1 to _3, and shares the one WalkingController.
            backgrounds.backgrounds = new BackgroundFlicker[3];
            for (int i = 0; i < 3; i++)
            {
                var flicker = Sprite2D("Background" + (i + 1), backgrounds.transform, "obvalor_background_" + (i + 1)).gameObject;
                flicker.SetActive(false);
                backgrounds.backgrounds[i] = Add<BackgroundFlicker>(flicker, f => f.walkingController = walking);
            }

            var particles = Add<ObvalorParticleController>("Particles", root.transform);
            particles.particleSystems = new ParticleSystem[4];
            for (int i = 0; i < 4; i++)
                particles.particleSystems[i] = Add<ParticleSystem>("Particles" + i, particles.transform);

            var blinkCircle = Sprite2D("BlinkCircle", root.transform, "obvalor_blink_circle").gameObject;
            blinkCircle.transform.localScale = new Vector3(30, 30, 1);
            var blink = Add<BlinkController>("Blink", root.transform, b => b.blinkCircle = blinkCircle);

            // Built last so that every field below points at an object that already exists.
            Add<FrozenObvalor>(root, f =>
            {
                f.background = background;
                f.shadow = shadow;
                f.handRshadow = handRshadow;
                f.handLshadow = handLshadow;
                f.headLayer = headLayer;
                f.flowers = flowers;
                f.rightArm = rightArm;
                f.leftArm = leftArm;
                f.eyeR = eyeR;
                f.eyeL = eyeL;
                f.liftPointR = liftR;
                f.liftPointL = liftL;
                f.walkingController = walking;
                f.masterShadowToggler = master;
                f.rockMasterMasterShadowToggler = rockMaster;
                f.backgroundController = backgrounds;
                f.particleController = particles;
                f.blinkController = blink;
            });
        }

        static Eye Eye(string name, Transform parent, Vector3 position, int layer)
        {
            // The open sprite is read back from this renderer, so the eye's open state uses the
            // sprite it was created with.
            var renderer = Sprite2D(name, parent, "obvalor_eye_open", position);
            renderer.gameObject.layer = layer;
            Add<CircleCollider2D>(renderer.gameObject, c => c.radius = 0.4f);
            return Add<Eye>(renderer.gameObject, e =>
            {
                e.openEye = renderer.sprite;
                e.closedEye = Sprite.Placeholder("obvalor_eye_closed");
                e.closeEvent = "frozen_game_close_eye";
            });
        }

        static LiftPoint LiftPoint(string name, Transform parent, Vector3 position, int layer)
        {
            var go = Go(name, parent);
            go.transform.localPosition = position;
            go.layer = layer;
            // A 0.8 by 0.6 box on the liftable layer, which an Arm's liftable mask selects.
            Add<BoxCollider2D>(go, c => c.size = new Vector2(0.8f, 0.6f));
            return Add<LiftPoint>(go);
        }

        /// <summary>A hand steered by the stick, pointing away from its shoulder; its grab point at the fingertips.</summary>
        static Arm Arm(string name, Transform parent, Vector3 position, Vector3 shoulder, int pokable, int liftable, int head)
        {
            var renderer = Sprite2D(name, parent, "obvalor_hand_open", position);
            // Grab is a child 0.6 above the hand's centre, so the grab point moves and turns with
            // the hand.
            var grab = Go("Grab", renderer.transform);
            grab.transform.localPosition = new Vector3(0, 0.6f);
            var shadowRenderer = Sprite2D("Shadow", renderer.transform, "obvalor_hand_open_shadow");
            // The shoulder target is a sibling under the same parent, not a child of the hand, and
            // is placed by world position, so moving the hand leaves it in place.
            var rotationTarget = Go(name + "Shoulder", parent);
            rotationTarget.transform.position = shoulder;
            return Add<Arm>(renderer.gameObject, a =>
            {
                a.speed = 2;
                a.closeSpeed = 1.5f;
                a.speedLerp = 0.1f;
                a.rotationTarget = rotationTarget.transform;
                a.xMin = -4; a.xMax = 4; a.yMin = -3; a.yMax = 4;
                a.openHand = renderer.sprite;
                a.closedHand = Sprite.Placeholder("obvalor_hand_closed");
                a.holdingHand = Sprite.Placeholder("obvalor_hand_holding");
                a.eyeClosingHand = Sprite.Placeholder("obvalor_hand_eye_closing");
                a.openHandShadow = shadowRenderer.sprite;
                a.closedHandShadow = Sprite.Placeholder("obvalor_hand_closed_shadow");
                a.holdingHandShadow = Sprite.Placeholder("obvalor_hand_holding_shadow");
                a.eyeClosingHandShadow = Sprite.Placeholder("obvalor_hand_eye_closing_shadow");
                a.grabTransform = grab.transform;
                // Each layer index becomes a single-bit mask: index 8 gives 1 << 8 = 256.
                a.pokableLayer = 1 << pokable;
                a.liftableLayer = 1 << liftable;
                a.headLayer = 1 << head;
                a.shadowRenderer = shadowRenderer;
            });
        }

        static ShadowToggler ShadowToggler(string name, Transform parent)
        {
            // Sprite names come from the lower-cased object name: "BigRock" loads obvalor_bigrock
            // and its child obvalor_bigrock_shadow.
            var normal = Sprite2D(name, parent, "obvalor_" + name.ToLowerInvariant());
            var shadowObject = Sprite2D(name + "Shadow", normal.transform, "obvalor_" + name.ToLowerInvariant() + "_shadow").gameObject;
            shadowObject.SetActive(false);
            return Add<ShadowToggler>(normal.gameObject, s =>
            {
                s.normalSpriteRenderer = normal;
                s.shadowObject = shadowObject;
                // An empty array, so no extra objects are listed for disabling when the shadow
                // shows.
                s.disableOnShadow = new GameObject[0];
            });
        }
    }
}
