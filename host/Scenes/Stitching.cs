using Cinemachine;
using MiniGames.Stitch;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The stitching (M13), seen from the side: two layers of skin stacked on each other (the bottom one from y = 0 to
    /// 0.5, the top one from 0.5 to 1), the mask between their lower faces, the needle (its tip at the pivot, the thread
    /// end one unit behind it) and Sue, who talks the player through it.
    /// </summary>
    public static class Stitching
    {
        [Scene("Stitching")]
        public static void Build()
        {
            // The first root: the stitches are put under it.
            var root = Go("Stitching");
            Add<CinemachineVirtualCamera>("CM Stitching", root.transform, v =>
            {
                v.transform.localPosition = new Vector3(0, 0.5f, -10);
                v.m_Lens = new LensSettings(40f, 4f, 0.1f, 5000f);
                v.Priority = 50;
            });
            Characters.Npc("Sue", root.transform, new Vector3(-6, -2), false);

            var (bottomSkin, bottomFace) = Skin("BottomSkin", root.transform, 0.25f, "StitchBottomSkin", new Vector3(0, 0.35f));
            var (topSkin, topFace) = Skin("TopSkin", root.transform, 0.75f, "StitchTopSkin", new Vector3(0, 0.65f));
            var mask = Add<SpriteMask>("SkinMask", root.transform, m => m.sprite = Sprite.Placeholder("skin_mask"));
            Add<StitchSkinMask>(mask.gameObject, m => { m.bottomTransform = bottomFace; m.topTransform = topFace; });

            var needle = Go("Needle", root.transform);
            needle.transform.localPosition = new Vector3(0, 2, 0);
            Sprite2D("Sprite", needle.transform, "needle", new Vector3(0, -0.5f));
            var thread = Go("ThreadAttachment", needle.transform);
            thread.transform.localPosition = new Vector3(0, -1, 0);
            var stitchNeedle = Add<StitchNeedle>(needle, n =>
            {
                n.moveSpeed = 3;
                n.slowMoveSpeed = 1;
                n.verySlowMoveSpeed = 0.5f;
                n.bottomSkinLayer = LayerMask.GetMask("StitchBottomSkin");
                n.topSkinLayer = LayerMask.GetMask("StitchTopSkin");
                n.rotateAmount = 15;
                n.rotateLerp = 0.1f;
                n.minPos = new Vector2(-5, -3);
                n.maxPos = new Vector2(5, 4);
                n.tightenHeight = 3;
                n.threadAttachment = thread.transform;
                n.spriteMask = mask;
                n.bottomSkin = bottomSkin;
                n.topSkin = topSkin;
                n.stitchPrefab = StitchPrefab();
                n.woundPrefab = WoundPrefab();
            });

            Add<StitchingSue>(root, s =>
            {
                s.stitchNeedle = stitchNeedle;
                s.targetStitchCount = 3;
            });
        }

        /// <summary>A layer of skin centred at height y, half a unit thick, on its own physics layer; its lower face is what the mask reads.</summary>
        static (StitchSkin, Transform) Skin(string name, Transform parent, float y, string layer, Vector3 endPosition)
        {
            var skin = Sprite2D(name, parent, name.ToLowerInvariant(), new Vector3(0, y)).gameObject;
            skin.layer = LayerMask.NameToLayer(layer);
            Add<BoxCollider2D>(skin, c => c.size = new Vector2(12, 0.5f));
            var face = Go("LowerFace", skin.transform);
            face.transform.localPosition = new Vector3(0, -0.25f);
            return (Add<StitchSkin>(skin, s => { s.endPosition = endPosition; s.punchRotation = new Vector3(0, 0, 5); }), face.transform);
        }

        static GameObject StitchPrefab() => Engine.BuildAsset(() =>
        {
            var go = new GameObject("Stitch");
            go.AddComponent<LineRenderer>();
            go.AddComponent<StitchStitch>();
            return go;
        });

        /// <summary>A hole in the skin: its sprite, and the mask that hides the needle in it until the stitch is done.</summary>
        static GameObject WoundPrefab() => Engine.BuildAsset(() =>
        {
            var go = Sprite2D("Wound", null, "wound").gameObject;
            var mask = Add<SpriteMask>("Mask", go.transform, m => m.sprite = Sprite.Placeholder("wound_mask"));
            Add<StitchWound>(go, w => { w.pokeWoundSprite = Sprite.Placeholder("wound_poked"); w.spriteMask = mask; });
            return go;
        });
    }
}
