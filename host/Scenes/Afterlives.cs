/*
 * Builds the block-building mini-game at x = 100, away from the party. Build makes the Afterlives
 * manager, a trigger area with a static ground, two palette blocks, the bell and bulldozer
 * buttons, and the hand with its block placer. It then wires these parts to each other. The Block
 * and Button helpers put every block and button on the same layer. That is the layer the placer's
 * obstruct filter masks, so each of them counts as something in the way.
 */
using MiniGames.Afterlives;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The block-building game (M18), loaded over the party and set apart from it (at x = 100): the build area
    /// (layer 22, 11 x 9 units) with its ground, the hand with the block placer that the stick and A drive, and in the
    /// corners the hand stops at (all on layer 14): the block (top left), the slanted block (bottom left), the bell
    /// (top right) and the bulldozer button (bottom right).
    /// </summary>
    public static class AfterlivesScene
    {
        /// <summary>
        /// Blocks (14) is the layer the placer's filter masks; BuildArea (22) marks only the
        /// trigger that bounds building.
        /// </summary>
        const int Blocks = 14, BuildArea = 22;

        [Scene("Afterlives")]
        public static void Build()
        {
            var root = Go("Afterlives");
            root.transform.position = new Vector3(100, 0);
            var game = Add<Afterlives>(root, a => { a.blockCheckOne = 2; a.blockCheckTwo = 4; a.blockCheckThree = 6; });

            var area = Go("buildArea", root.transform);
            area.layer = BuildArea;
            // The 11 x 9 trigger is centred on the area, so it spans x -5.5..5.5 and y -4.5..4.5
            // in the game's local space.
            Add<BoxCollider2D>(area, c => { c.isTrigger = true; c.size = new Vector2(11, 9); });
            // With height 1 at y = -4, the ground fills the area's bottom strip, y -4.5..-3.5.
            var ground = Block("Ground", area.transform, new Vector3(0, -4), RigidbodyType2D.Static, new Vector2(11, 1));
            ground.staticBlock = ground.blockStuck = true;

            var palette = Go("Palette", root.transform);
            // The palette block sits at (-8, 4), the hand's top-left limit. Its 0.9 box stays just
            // under one unit.
            var block = Block("Block", palette.transform, new Vector3(-8, 4), RigidbodyType2D.Dynamic, new Vector2(0.9f, 0.9f));
            // The slanted block: solid below, its slope a trigger (on the default layer) above.
            var slanted = Block("SlantedBlock", palette.transform, new Vector3(-8, -4), RigidbodyType2D.Dynamic, new Vector2(0.9f, 0.45f));
            // The solid box is half height, 0.45, and is moved down 0.225 so it fills the lower
            // half. The Slant trigger, 0.225 up, fills the upper half.
            slanted.GetComponent<BoxCollider2D>().offset = new Vector2(0, -0.225f);
            slanted.slanted = slanted.mixedCollider = true;
            slanted.slant = Go("Slant", slanted.transform);
            slanted.slant.transform.localPosition = new Vector3(0, 0.225f);
            Add<BoxCollider2D>(slanted.slant, c => { c.isTrigger = true; c.size = new Vector2(0.9f, 0.45f); });
            Add<AfterSlant>(slanted.slant, s => s.thisBlock = slanted);
            // The ground gets the same links as the palette blocks. Camera.main must exist when
            // Build runs.
            foreach (var b in new[] { ground, block, slanted })
            {
                b.tempParent = area.transform;
                b.gameManager = game;
                b.cameraTransform = Camera.main.transform;
            }

            // The buttons sit at (8, ±4), the hand's right-hand limits.
            var bulldozer = Button("Bulldozer", root.transform, new Vector3(8, -4), "afterlives_bulldozer");
            var bellRenderer = Button("Bell", root.transform, new Vector3(8, 4), "afterlives_seal");
            var bell = Add<AfterBell>(bellRenderer.gameObject, b =>
            {
                b.afterlives = game;
                b.idleSeal = bellRenderer.sprite;
                b.pressedSeal = Sprite.Placeholder("afterlives_seal_pressed");
            });

            var hand = Go("Hand", root.transform);
            var placer = Add<AfterBlockPlacer>("BlockPlacer", hand.transform, p =>
            {
                // The mask 1 << 14 is 16384, so only colliders on the Blocks layer, blocks and
                // buttons, obstruct placement.
                p.obstructFilter = new ContactFilter2D { useLayerMask = true, layerMask = 1 << Blocks };
                p.matPlaceable = new Material((Shader)null) { name = "Placeable" };
                p.matUnplaceable = new Material((Shader)null) { name = "Unplaceable" };
            });
            // The placer is created first because the hand refers to it.
            game.hand = Add<AfterHand>(hand, h =>
            {
                h.animationCurve = Curve(0, 0, 0.5f, 0.4f, 1, 1);
                h.speedConstant = 18;
                h.cursorSpriteRenderer = Sprite2D("Cursor", hand.transform, "afterlives_hand_empty");
                h.cursorSprites = new[] { h.cursorSpriteRenderer.sprite, Sprite.Placeholder("afterlives_hand_block"), Sprite.Placeholder("afterlives_hand_bulldoze") };
                h.ghostSprite = Add<SpriteRenderer>("GhostSprite", hand.transform);
                h.bulldozeButton = bulldozer;
                h.bulldozeButtonSprites = new[] { bulldozer.sprite, Sprite.Placeholder("afterlives_bulldozer_on") };
                h.bell = bell;
                h.buildParent = area.transform;
                h.blockPlacer = placer;
                h.handRotateAmount = 10;
                h.handRotateLerp = 0.2f;
                h.accelRate = 1;
                h.deaccelRate = 2;
                // The limits ±8, ±4 match the four corner items, so the hand can reach each one.
                h.minPos = new Vector2(-8, -4);
                h.maxPos = new Vector2(8, 4);
                h.matDefault = new Material((Shader)null) { name = "SpriteDefault" };
                h.matHighlight = new Material((Shader)null) { name = "SpriteHighlight" };
            });
            // This closes the two-way link once the hand exists.
            placer.hand = game.hand;
        }

        /// <summary>A grid block on the blocks layer: its body (palette blocks fall only once placed), box and sprite child.</summary>
        static AfterBlock Block(string name, Transform parent, Vector3 position, RigidbodyType2D body, Vector2 size)
        {
            var go = Go(name, parent);
            go.layer = Blocks;
            go.transform.localPosition = position;
            // A gravity scale of 0 keeps even the dynamic palette bodies still when the scene is
            // built. Rotation is frozen.
            Add<Rigidbody2D>(go, r => { r.bodyType = body; r.gravityScale = 0; r.constraints = RigidbodyConstraints2D.FreezeRotation; });
            Add<BoxCollider2D>(go, c => c.size = size);
            // The sprite name is built from the block's name, for example
            // "afterlives_SlantedBlock".
            Sprite2D("Sprite", go.transform, "afterlives_" + name);
            return Add<AfterBlock>(go);
        }

        static SpriteRenderer Button(string name, Transform parent, Vector3 position, string sprite)
        {
            var renderer = Sprite2D(name, parent, sprite, position);
            // Buttons share the Blocks layer with the blocks, so the placer's filter treats them
            // as obstructions too.
            renderer.gameObject.layer = Blocks;
            Add<BoxCollider2D>(renderer.gameObject, c => c.size = new Vector2(1.5f, 1.5f));
            return renderer;
        }
    }
}
