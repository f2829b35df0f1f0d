/*
 * Builds a whole character from code for any name, and looks up every sprite by a prefix made from
 * that name, such as Frigg_body or Frigg_eyes_pupils. The root is created inactive and switched on
 * only after its body, location, doll, face and components are all wired. NpcCharacter and
 * PlayerAnimationEvents are then linked to each other. Expression bundles are cached per name in a
 * static dictionary and the snow print prefab in a static field, so later characters reuse them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The characters the scenes hold, built as the character classes read them: NpcCharacter, its NpcDialogueAgent,
    /// ObjectLocation, body (Rigidbody2D, yarn trigger, feet capsule) and doll (Animator, turning sprites, Face, Eyes,
    /// arms, FootSystem with its footstep spawner).
    /// </summary>
    public static class Characters
    {
        /// <summary>The layer of the colliders the player's interact query looks for (NpcDialogueAgent.yarnLayer).</summary>
        public static int YarnLayer => LayerMask.NameToLayer("yarn");

        /// <summary>
        /// A character named <paramref name="name"/> (the name dialogue, snapshots and commands find it by) standing at
        /// <paramref name="position"/>; a player character takes on the current location, an NPC stays in
        /// <paramref name="location"/>.
        /// </summary>
        public static NpcCharacter Npc(string name, Transform parent, Vector3 position, bool isPlayer, string location = null)
        {
            // Created inactive so that Unity runs no Awake or OnEnable on these components until
            // every field below is set; the SetActive(true) at the end starts them.
            var root = Go(name, parent, false);
            root.transform.localPosition = position;
            // The root goes on the yarn layer, whose mask the NpcDialogueAgent receives at the
            // end.
            root.layer = YarnLayer;
            Add<Rigidbody2D>(root, r =>
            {
                r.gravityScale = 0;
                r.constraints = RigidbodyConstraints2D.FreezeRotation;
                // Only the player is moved by physics; NPCs are kinematic. Both have no gravity
                // and no rotation.
                r.bodyType = isPlayer ? RigidbodyType2D.Dynamic : RigidbodyType2D.Kinematic;
            });
            // The collider others find this character by when they press A near it (disabled while it is the player).
            Add<CircleCollider2D>(root, c => { c.isTrigger = true; c.radius = 1f; c.offset = new Vector2(0, 0.2f); });
            Add<ObjectLocation>(root, o =>
            {
                // Only the player's ObjectLocation is marked as the one controlling the location.
                o.locationControllerObject = isPlayer;
                // A null location becomes an empty string.
                Set(o, "_myLocation", location ?? "");
            });

            // A flat capsule, 0.6 wide and 0.25 high, which NpcCharacter later gets as its
            // bumpIntoThingsCollider.
            var feet = Add<CapsuleCollider2D>("Feet", root.transform, c =>
            {
                c.size = new Vector2(0.6f, 0.25f);
                c.direction = CapsuleDirection2D.Horizontal;
            });
            var cameraTarget = Go("CameraFollowTarget", root.transform);
            // Attachment heights above the feet: butt 0.5, camera target 1, head 1.3, look target
            // 1.5, and speech anchor 2.4 with 0.6 to the right.
            cameraTarget.transform.localPosition = new Vector3(0, 1f);
            var butt = Go("Butt", root.transform);
            butt.transform.localPosition = new Vector3(0, 0.5f);
            Add<LookAt>("LookAt", root.transform).transform.localPosition = new Vector3(0, 1.5f);
            var anchor = Ui("SpeechBubbleAnchor", root.transform);
            anchor.transform.localPosition = new Vector3(0.6f, 2.4f);
            anchor.AddComponent<SpeechBubbleAnchor>();

            var doll = Go("Doll", root.transform);
            var animator = Add<Animator>(doll);
            // The walk and slow-walk clips' animation events: a step per foot each cycle.
            animator.AddClipEvent("isMoving", 0.5f, 0.1f, "StepL");
            animator.AddClipEvent("isMoving", 0.5f, 0.35f, "StepR");
            animator.AddClipEvent("isMovingSlowly", 0.8f, 0.2f, "StepL");
            animator.AddClipEvent("isMovingSlowly", 0.8f, 0.6f, "StepR");
            // A SortingGroup makes the doll's renderers sort together as one unit against other
            // characters.
            Add<SortingGroup>(doll);

            // Sprite names are built from the character name, so Frigg's body starts as
            // Frigg_body_front and the head as Frigg_head_front.
            var body = TurnSprite("Body", doll.transform, name + "_body", Vector3.zero);
            var head = TurnSprite("Head", doll.transform, name + "_head", new Vector3(0, 1.3f));
            var face = BuildFace(name, head.transform);
            // Both arms sit 0.7 up and 0.35 to either side; each hand sprite uses the prefix
            // name_hand.
            var armL = Arm("ArmL", doll.transform, name, new Vector3(-0.35f, 0.7f));
            var armR = Arm("ArmR", doll.transform, name, new Vector3(0.35f, 0.7f));
            animator.AddRestPose(armL.transform);
            animator.AddRestPose(armR.transform);

            var footL = Go("FootL", doll.transform);
            footL.transform.localPosition = new Vector3(-0.15f, 0);
            var footR = Go("FootR", doll.transform);
            footR.transform.localPosition = new Vector3(0.15f, 0);
            // The step particles and the snow print spawner are separate children of the doll;
            // FootSystem gets both, together with the two foot markers 0.15 either side of centre.
            var particles = Add<ParticleSystem>("StepParticles", doll.transform);
            var snowsteps = Add<FootstepSpawner>("SnowstepSpawner", doll.transform, s => s.prefab = SnowstepPrefab());
            var footSystem = Add<FootSystem>(doll, f =>
            {
                f.footL = footL.transform;
                f.footR = footR.transform;
                f.particleSys = particles;
                f.snowstepSpawner = snowsteps;
            });

            var character = Add<NpcCharacter>(root, c =>
            {
                c.dollAnimator = animator;
                c.defaultAnimation = "";
                c.defaultFollow = "";
                // Running is twice the slow-walk speed (4 against 2), and followDistance 1.2 is
                // twice followPushDistance 0.6.
                c.runSpeed = 4f;
                c.walkSlowlySpeed = 2f;
                c.scaleDownY = 0.7f;
                c.followDistance = 1.2f;
                c.followPushDistance = 0.6f;
                c.walkToDistance = 0.1f;
                c.followRubberBanding = Curve(0, 0, 10, 4);
                c.moveToRubberBanding = Curve(0, 0, 10, 2);
                c.waitForDistance = 1f;
                c.cameraFollowTarget = cameraTarget.transform;
                // The same flag sets playerControllable here and the dynamic body type above, so
                // the two stay in step.
                c.playerControllable = isPlayer;
                c.butt = butt.transform;
                c.armL = armL;
                c.armR = armR;
                c.headTurnSprite = head;
                c.lookForwardLayer = 1;
                c.bumpIntoThingsCollider = feet;
            });
            var events = Add<PlayerAnimationEvents>(doll, p =>
            {
                p.footSystem = footSystem;
                p.face = face;
                p.armAnimationL = armL;
                p.armAnimationR = armR;
                p.character = character;
            });
            // The two-way link is set after both exist: the events component takes the character
            // first, then the character gets the events back.
            character.playerAnimationEvents = events;
            // The agent gets a bit mask, not a layer index: 1 << YarnLayer.
            Add<NpcDialogueAgent>(root, a => a.yarnLayer = 1 << YarnLayer);
            root.SetActive(true);
            return character;
        }

        /// <summary>A body part whose sprite follows the facing: front, front side, back side, back.</summary>
        static CharacterTurnSprite TurnSprite(string part, Transform parent, string spritePrefix, Vector3 position)
        {
            // The renderer starts on the front sprite, the first of the four below.
            var renderer = Sprite2D(part, parent, spritePrefix + "_front", position);
            return Add<CharacterTurnSprite>(renderer.gameObject, t =>
            {
                // Four facings in this order: front, side, side_back, back, for example
                // Frigg_head_side_back; no left-facing sprites or x offsets are given.
                t.sprites = new[] { "front", "side", "side_back", "back" }.Select(d => Sprite.Placeholder(spritePrefix + "_" + d)).ToArray();
                t.spritesLeft = new Sprite[0];
                t.xOffsets = new float[0];
                t.spriteRenderer = renderer;
            });
        }

        static ArmAnimation Arm(string part, Transform parent, string name, Vector3 position)
        {
            var arm = Go(part, parent);
            arm.transform.localPosition = position;
            var hand = TurnSprite("Hand", arm.transform, name + "_hand", Vector3.zero);
            var hold = Go("HoldTarget", arm.transform);
            // The hold target sits at the arm's origin, together with the hand sprite.
            return Add<ArmAnimation>(arm, a => { a.holdTarget = hold.transform; a.handTurnSprite = hand; });
        }

        /// <summary>The mouth (Face) with its expressions, and the eyes: pupils, lids, half lids, whites and crying whites.</summary>
        static Face BuildFace(string name, Transform head)
        {
            // The mouth renderer also carries the Face, 0.2 below the head's centre, and starts on
            // the normal closed mouth.
            var mouth = Sprite2D("Face", head, name + "_mouth_normal_closed", new Vector3(0, -0.2f));
            var eyesGo = Go("Eyes", head);
            eyesGo.transform.localPosition = new Vector3(0, 0.1f);
            // Local helper: part names are lowercased for the sprite, so HalfLids looks for
            // Frigg_eyes_halflids; only the whites and pupils start active.
            SpriteRenderer Part(string part, bool active = true)
            {
                var r = Sprite2D(part, eyesGo.transform, name + "_eyes_" + part.ToLowerInvariant());
                r.gameObject.SetActive(active);
                return r;
            }
            var whites = Part("Whites");
            var pupils = Part("Pupils");
            var lids = Part("Lids", false);
            var halfLids = Part("HalfLids", false);
            var crying = Part("CryingWhites", false);
            // The default look target is an empty marker at the eyes' centre.
            var lookTarget = Go("DefaultLookTarget", eyesGo.transform);
            var eyes = Add<Eyes>(eyesGo, e =>
            {
                e.lookDistance = 0.05f;
                e.pupils = pupils;
                e.lids = lids;
                e.halfLids = halfLids;
                e.eyeWhites = whites;
                e.cryingEyes = crying;
                e.blinkFreq = 4f;
                e.blinkTime = 0.15f;
                e.blinkTimeRandom = 2f;
                e.defaultLookTarget = lookTarget.transform;
                e.lookToSidesAmount = 0.03f;
            });
            var mouthPosition = Go("MouthPosition", mouth.transform);
            // The Face returned here is also handed to PlayerAnimationEvents by the caller.
            return Add<Face>(mouth.gameObject, f =>
            {
                f.facialExpressions = Expressions(name);
                f.mouthClosed = mouth.sprite;
                f.mouthOpen = Sprite.Placeholder(name + "_mouth_normal_open");
                f.eyes = eyes;
                f.mouthPosition = mouthPosition.transform;
            });
        }

        /// <summary>One expression per type: its closed and open mouth and its eyes.</summary>
        static FacialExpressionBundle Expressions(string name)
            => _expressions.TryGetValue(name, out var bundle) ? bundle : _expressions[name] = Asset<FacialExpressionBundle>(name + "Expressions", b =>
            {
                b.characterName = name;
                // One FacialExpression per value of FacialExpressionType, in enum order, each
                // asset named name_type, with mouths such as Frigg_mouth_drunk_closed and
                // Frigg_mouth_drunk_open.
                b.facialExpressions = Enum.GetValues(typeof(FacialExpressionType)).Cast<FacialExpressionType>()
                    .Select(type => Asset<FacialExpression>(name + "_" + type, e =>
                    {
                        e.expressionType = type;
                        e.forwardClosed = Sprite.Placeholder(name + "_mouth_" + type + "_closed");
                        e.forwardOpen = Sprite.Placeholder(name + "_mouth_" + type + "_open");
                        // Eyes by type: blank keeps blank eyes, sleeping closes them, drunk and
                        // notImpressed get half lids, and any other type gets normal eyes.
                        e.eyeType = type == FacialExpressionType.blank ? EyeType.blank
                            : type == FacialExpressionType.sleeping ? EyeType.closed
                            : type == FacialExpressionType.drunk || type == FacialExpressionType.notImpressed ? EyeType.halfLids
                            : EyeType.normal;
                    })).ToArray();
                b.sprites = new Sprite[0];
            });

        /// <summary>
        /// Keyed by character name: the first Expressions call for a name builds and stores its
        /// bundle, and every later call for that name returns the same asset.
        /// </summary>
        static readonly Dictionary<string, FacialExpressionBundle> _expressions
            = new Dictionary<string, FacialExpressionBundle>();
        /// <summary>
        /// One snow print prefab, shared by every character's spawner.
        /// </summary>
        static GameObject _snowstep;

        /// <summary>The snow print prefab the footstep spawner copies.</summary>
        static GameObject SnowstepPrefab()
        {
            // Unity's bool test on an object is false once it has been destroyed, so a destroyed
            // prefab is built again instead of being reused.
            if (_snowstep) return _snowstep;
            return _snowstep = Engine.BuildAsset(() =>
            {
                var go = new GameObject("Snowstep");
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<SpriteOrderInZ>();
                // The two print sprites are wrapped in one FootstepSprites asset.
                Add<Footstep>(go, f => f.footstepSprites = Asset<FootstepSprites>("Snowsteps",
                    s => s.footstepSprites = new[] { Sprite.Placeholder("snowstep_1"), Sprite.Placeholder("snowstep_2") }));
                return go;
            });
        }
    }
}
