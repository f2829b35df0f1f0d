using Cinemachine;
using MiniGames.Faces;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The faces on the balloon (M17): the balloon in the middle (x -2.5..2.5, y -2..3; its first child is its sprite,
    /// not a sticker), 28 stickers in seven stacks of four at the sides (x ±6.5; the top one drawn highest), the seal
    /// below the right stacks at (6.5,-3), the hand at (0,-3.5), and the camera that captures the face into a render texture.
    /// </summary>
    public static class Faces
    {
        static int BalloonLayer => LayerMask.NameToLayer("FacesBalloon");

        [Scene("Faces")]
        public static void Build()
        {
            var root = Go("Faces");
            Add<CinemachineVirtualCamera>("CM Faces", root.transform, v =>
            {
                v.transform.localPosition = new Vector3(0, 0, -10);
                v.m_Lens = new LensSettings(40f, 5f, 0.1f, 5000f);
                v.Priority = 50;
            });

            var balloon = Go("Balloon", root.transform);
            balloon.layer = BalloonLayer;
            balloon.transform.localPosition = new Vector3(0, 0.5f);
            Sprite2D("BalloonSprite", balloon.transform, "faces_balloon").sortingOrder = -1;
            Add<CircleCollider2D>(balloon, c => c.radius = 2.5f);
            Add<FacesBalloon>(balloon);

            var stickers = Add<FacesStickersParent>("Stickers", root.transform);
            var onBalloon = new ContactFilter2D { useLayerMask = true, layerMask = 1 << BalloonLayer };
            for (int stack = 0; stack < 7; stack++)
            {
                var at = new Vector3(stack < 4 ? -6.5f : 6.5f, 3 - 2 * (stack % 4));
                for (int i = 0; i < 4; i++)
                    Sticker("Sticker" + (stack * 4 + i + 1), stickers.transform, "faces_sticker_" + (stack + 1), at, i, onBalloon);
            }
            var seal = Sticker("Seal", stickers.transform, "faces_seal", new Vector3(6.5f, -3), 0, onBalloon);
            seal.disabled = true;
            Add<FacesSeal>(seal.gameObject, s => { s.pokeSprite = Sprite.Placeholder("faces_seal_poked"); s.unpokeSprite = seal.GetComponent<SpriteRenderer>().sprite; });

            var hand = Sprite2D("Hand", root.transform, "faces_hand_open", new Vector3(0, -3.5f));
            hand.sortingOrder = 1000;
            Add<FacesHand>(hand.gameObject, h =>
            {
                h.speed = 6;
                h.layerCounter = 10;
                h.handOpen = hand.sprite;
                h.handClosed = Sprite.Placeholder("faces_hand_closed");
                h.handRenderer = hand;
                h.minPos = new Vector2(-8.5f, -4.5f);
                h.maxPos = new Vector2(8.5f, 4.5f);
            });

            var camera = Add<Camera>("FacesCamera", root.transform, c =>
            {
                c.transform.localPosition = new Vector3(0, 0.5f, -10);
                c.orthographicSize = 2.5f;
                c.targetTexture = new RenderTexture(1024, 1024, 24);
            });
            Add<FacesCamera>(camera.gameObject, f => f.cam = camera);

            Add<FacesGameManager>(root, g => g.seal = seal.GetComponent<FacesSeal>());
        }

        /// <summary>A sticker: its sprite at the given sorting order, and the copy of it (child 0) that the face is drawn from.</summary>
        static FacesSticker Sticker(string name, Transform parent, string sprite, Vector3 position, int order, ContactFilter2D onBalloon)
        {
            var r = Sprite2D(name, parent, sprite, position);
            r.sortingOrder = order;
            Add<SpriteRenderer>("Drawing", r.transform);
            return Add<FacesSticker>(r.gameObject, s => s.contactFilter = onBalloon);
        }

        /// <summary>After the faces: a cave wall that shows the dad and mom faces as drawings.</summary>
        [Scene("FacesCave")]
        public static void BuildCave()
        {
            var root = Go("Cave");
            Add<CinemachineVirtualCamera>("CM Cave", root.transform, v =>
            {
                v.transform.localPosition = new Vector3(0, 0, -10);
                v.m_Lens = new LensSettings(40f, 5f, 0.1f, 5000f);
                v.Priority = 50;
            });
            foreach (var (face, x) in new[] { ("dad", -2f), ("mom", 2f) })
            {
                var r = Sprite2D("Drawing_" + face, root.transform, "cave_wall", new Vector3(x, 0));
                r.color = new Color(1, 1, 1, 0.5f);
                Add<CaveDrawing>(r.gameObject, d => { d.drawingName = face; d.checkDrawingAlreadyExistsFrom = HostAssets.FindSnapshot("AfterFaces"); });
            }
        }
    }
}
