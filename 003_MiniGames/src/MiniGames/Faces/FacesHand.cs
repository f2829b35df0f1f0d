/*
 * Moves a hand cursor with player 0's left stick, and uses button A to pick up, carry and drop
 * stickers or to press seals. It always acts on the collider under the hand with the highest
 * sprite sorting order. A held sticker follows the hand's clamped movement, and each frame the
 * topmost unheld sticker under the hand is tinted as a highlight. Releasing A decides between tap
 * and drag: a drag drops the sticker on release, while a tap keeps it held until the next press.
 */
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;
using MiniGames.Faces;

namespace MiniGames.Faces {
    public class FacesHand : MonoBehaviour {
        public float speed;
        public LayerMask stickerLayer;
        /// <summary>
        /// Next sorting order given to a picked-up sticker; it only grows, so the latest pick draws
        /// above earlier ones.
        /// </summary>
        public int layerCounter = 1;
        public Sprite handOpen;
        public Sprite handClosed;
        public SpriteRenderer handRenderer;

        FacesSticker _currentSticker;

        FacesSticker _highlightedStickerNew;
        FacesSticker _highlightedStickerOld;

        /// <summary>
        /// Shared by the pick-up and highlight queries; at most 20 overlapping colliders are seen
        /// per query.
        /// </summary>
        Collider2D[] _colliders = new Collider2D[20];

        FacesSeal _currentSeal;
        int _colCount;

        
        [Header("Move limits")]
        public Vector2 maxPos;
        public Vector2 minPos;
        Vector3 _interactStartPosition;
        /// <summary>
        /// Counts of releases treated as taps or as drags; the release rule compares them.
        /// </summary>
        int _tapCount;
        int _dragCount;

        void Update() {
            var move = new Vector2(
                ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL"),
                ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL")
            );

            if (ReInput.players.GetPlayer(0).GetButtonDown("A")) {
                if (_currentSticker) {
                    PutDown();
                }
                else {
                    PickUpOrSeal();
                }
            }
            else if (ReInput.players.GetPlayer(0).GetButtonUp("A")) {
                if (_currentSticker) {
                    // Drag when the hand moved more than 0.01 units since the press and drags are
                    // not behind taps, or when drags lead taps by two or more. From 0 and 0, a
                    // moved release drops the sticker and makes drags 1. After one still release
                    // (taps 1, drags 0), a moved release counts as a tap, since 0 + 1 is not above
                    // 1.
                    if (
                        ((transform.position - _interactStartPosition).magnitude > 0.01f &&
                        _dragCount + 1 > _tapCount) ||
                        _dragCount > _tapCount + 1
                        ) {
                        _dragCount++;
                        PutDown();
                    }
                    else { 
                        // A tap leaves the sticker held, so the next press of A drops it.
                        _tapCount++;
                    }
                }

                if (_currentSeal) {
                    _currentSeal.UnPoke();
                    _currentSeal = null;
                }
            }

            var handStart = transform.position;
            // While a seal is pressed the hand stays still, unless the held sticker is that seal
            // itself.
            if ((_currentSticker && _currentSeal && _currentSticker.gameObject == _currentSeal.gameObject) || !_currentSeal) {
                transform.Translate(move * speed * Time.deltaTime, Space.World);
            }

            // The hand is clamped to its limits, and a held sticker moves as far as the hand did.
            var pos = (Vector2)transform.localPosition;
            if (pos.x < minPos.x) pos.x = minPos.x;
            if (pos.y < minPos.y) pos.y = minPos.y;
            if (pos.x > maxPos.x) pos.x = maxPos.x;
            if (pos.y > maxPos.y) pos.y = maxPos.y;
            transform.localPosition = pos;

            if (_currentSticker) {
                _currentSticker.transform.Translate(transform.position - handStart, Space.World);
            }

            handRenderer.sprite = _currentSticker || _currentSeal ? handClosed : handOpen;

            Highlighter();
        }

        void PutDown() {
            _currentSticker.PutDown();
            UnHighlightSticker(_currentSticker);
            _currentSticker = null;
            Audio.Event("and_cave_paper_release");
        }

        void PickUpOrSeal() {
            _interactStartPosition = transform.position;

            _colCount = Physics2D.OverlapPointNonAlloc(transform.position, _colliders);

            _currentSticker = null;
            _currentSeal = null;

            // Starting at -1 with a strict comparison means renderers with a negative sorting
            // order are never chosen, and on a tie the first collider found wins.
            int highestIndex = -1;
            int highestOrder = -1;

            for (int i = 0; i < _colCount; i++) {
                var spriteRenderer = _colliders[i].GetComponent<SpriteRenderer>();
                if (spriteRenderer && spriteRenderer.sortingOrder > highestOrder) {
                    highestIndex = i;
                    highestOrder = spriteRenderer.sortingOrder;
                }
            }

            if (highestIndex >= 0) {
                // One collider can be both seal and sticker; the seal is still pressed even when
                // its sticker part is disabled.
                _currentSeal = _colliders[highestIndex].GetComponent<FacesSeal>();

                _currentSticker = _colliders[highestIndex].GetComponent<FacesSticker>();
                if (_currentSticker && _currentSticker.disabled) _currentSticker = null;
                if (_currentSticker) {
                    _currentSticker.PickUp();
                    UnHighlightSticker(_currentSticker);
                }
            }

            if (_currentSticker) {
                _currentSticker.GetComponent<SpriteRenderer>().sortingOrder = layerCounter++;
                Audio.Event("and_cave_paper_pickup");
            }

            if (_currentSeal) {
                _currentSeal.Poke();
            }
        }

        void Highlighter() {
            _colCount = Physics2D.OverlapPointNonAlloc(transform.position, _colliders);

            int highestIndex = -1;
            int highestOrder = -1;

            for (int i = 0; i < _colCount; i++) {
                var spriteRenderer = _colliders[i].GetComponent<SpriteRenderer>();
                if (spriteRenderer && spriteRenderer.sortingOrder > highestOrder) {
                    highestIndex = i;
                    highestOrder = spriteRenderer.sortingOrder;
                }
            }

            if (highestIndex >= 0) {
                _highlightedStickerNew = _colliders[highestIndex].GetComponent<FacesSticker>();

                // A held sticker under the hand is not tinted.
                if (_highlightedStickerNew && !_highlightedStickerNew.pickedUp) {
                    HighlightSticker(_highlightedStickerNew);
                }

                if (_highlightedStickerNew != _highlightedStickerOld) {
                    UnHighlightSticker(_highlightedStickerOld);
                }

                _highlightedStickerOld = _highlightedStickerNew;
            }
            else {
                // With nothing under the hand, the last sticker found loses its tint, and the
                // stored references are kept.
                UnHighlightSticker(_highlightedStickerNew);
            }
        }

        private void HighlightSticker(FacesSticker sticker) {
            if (sticker) {
                sticker.spriteRenderer.material = MaterialHolder.instance.spriteLighten;
                sticker.spriteRenderer.color = new Color32(170, 170, 170, 255);
            }
        }

        private void UnHighlightSticker(FacesSticker sticker) {
            if (sticker) {
                sticker.spriteRenderer.material = MaterialHolder.instance.spriteDefault;
                sticker.spriteRenderer.color = Color.white;
            }
        }


    }
}
