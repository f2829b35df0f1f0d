/*
 * Makes a sprite a sticker whose drop point decides its parent. Overlapping anything the contact
 * filter accepts puts it on the balloon; otherwise it returns to the shared stickers parent. A
 * child renderer mirrors the sprite and takes its sorting order on each drop.
 */
using UnityEngine;

namespace MiniGames.Faces {
    public class FacesSticker : FacesInteractable {
        public ContactFilter2D contactFilter;
        PolygonCollider2D _collider;
        public SpriteRenderer spriteRenderer;
        SpriteRenderer _drawingRenderer;
        public bool pickedUp;
        public bool disabled;

        void Awake() {
            _collider = gameObject.AddComponent<PolygonCollider2D>();

            spriteRenderer = GetComponent<SpriteRenderer>();
            _drawingRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
            _drawingRenderer.sprite = spriteRenderer.sprite;
        }

        public void PickUp() {
            pickedUp = true;
        }

        public void PutDown() {
            // One hit is enough, so the buffer holds a single collider.
            if (_collider.OverlapCollider(contactFilter, _hitCollider) > 0) {
                transform.SetParent(FacesBalloon.instance.transform);
            }
            else {
                transform.SetParent(FacesStickersParent.instance.transform);
            }

            pickedUp = false;
            _drawingRenderer.sortingOrder = spriteRenderer.sortingOrder;
        }

        Collider2D[] _hitCollider = new Collider2D[1];
    }
}
