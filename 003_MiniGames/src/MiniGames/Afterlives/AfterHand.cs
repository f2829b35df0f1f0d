/*
 * Each frame this reads player 0's left stick, moves the hand with a curve-shaped speed that ramps
 * up while held, clamps it to a box, and tilts the cursor sprite to match. Pressing A plays a
 * punch animation and then acts on the area under the hand. Over a layer-22 collider it places the
 * selected block through blockPlacer, or in bulldoze mode removes the block beneath. Elsewhere it
 * picks a palette block, toggles bulldoze or rings the bell. The newHighlight and oldHighlight
 * fields carry the hovered layer-14 object between frames so material swaps happen only on change.
 */
using UnityEngine;
using Rewired;
using DG.Tweening;

namespace MiniGames.Afterlives
{
    public class AfterHand : MonoBehaviour
    {
        /// <summary>
        /// Maps stick magnitude (0 to 1) to the factor that scales speedConstant in Update.
        /// </summary>
        public AnimationCurve animationCurve;
        public float speedConstant = 18;
        float speed;
        /// <summary>
        /// Ramp multiplier between about 0.5 and 1: it rises while the stick is held and falls back
        /// once released, so movement starts at half speed.
        /// </summary>
        float acceledSpeed = 0.5f;
        public ContactFilter2D obstructFilter;
        public SpriteRenderer cursorSpriteRenderer;
        public Sprite[] cursorSprites;
        public SpriteRenderer ghostSprite;
        public SpriteRenderer bulldozeButton;
        public Sprite[] bulldozeButtonSprites;
        public AfterBell bell;

        public string actionArea;
        
        public Transform buildParent;
        public AfterBlockPlacer blockPlacer;
        /// <summary>
        /// The GameObject that gets cloned on placement; null when nothing is picked or bulldoze
        /// mode is on.
        /// </summary>
        GameObject selectedBlock = null;

        //Visual
        float handRotation;
        public float handRotateAmount;
        public float handRotateLerp;

        public float accelRate;
        public float deaccelRate;

        //Limits
        public Vector2 minPos;
        public Vector2 maxPos;

        bool bulldoze = false;

        private void Update()
        {
            // Only player 0's left stick is read, as raw axes with no smoothing.
            Vector2 inputVector = new Vector2(
                    ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL"),
                    ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL"));

            // Tilts the cursor against the stick around a 20 degree rest angle, e.g. stick (1,0)
            // targets 20 - handRotateAmount; handRotateLerp is a per-frame fraction, so the easing
            // depends on frame rate.
            handRotation = Mathf.Lerp(handRotation, (inputVector.x * -1 + inputVector.y * -1) * handRotateAmount + 20f, handRotateLerp);
            cursorSpriteRenderer.transform.eulerAngles = new Vector3(0,0,handRotation);

            if (inputVector.magnitude > 0) {
                // The bound is tested before the step, so the value can end slightly above 1 or
                // below 0.5.
                if (acceledSpeed < 1f) {
                    acceledSpeed += accelRate * Time.deltaTime;
                }
            } else {
                if (acceledSpeed > 0.5f) {
                    acceledSpeed -= deaccelRate * Time.deltaTime;
                }
            }

            speed = speedConstant * animationCurve.Evaluate(inputVector.magnitude);

            // With a curve value of 1 and acceledSpeed at 0.5, speedConstant 18 moves the hand 9
            // units per second along its local axes.
            transform.Translate(inputVector * (speed * acceledSpeed) * Time.deltaTime, Space.Self);

            //Limits
            Vector2 limitTest = transform.localPosition;
            if (limitTest.x < minPos.x) {
                limitTest.x = minPos.x;
            }
            if (limitTest.y < minPos.y) {
                limitTest.y = minPos.y;
            }
            if (limitTest.x > maxPos.x) {
                limitTest.x = maxPos.x;
            }
            if (limitTest.y > maxPos.y) {
                limitTest.y = maxPos.y;
            }
            transform.localPosition = limitTest;

            // The press is handled before actionArea is recomputed below, so it acts on the area
            // found in the previous frame.
            if (ReInput.players.GetPlayer(0).GetButtonDown("A")) {
                ClickAnimation();
                ContextualActionA();
            }


            // Any collider on layer 22 under the hand's point counts as the build area.
            if (Physics2D.OverlapPoint(transform.position, 1 << 22) != null) {
                actionArea = "buildArea";
            } else {
                actionArea = "nullArea";
            }

            highCol = Physics2D.OverlapPoint(transform.position, 1 << 14);
            if (highCol != null) {
                newHighlight = highCol.gameObject;
            }
            if (highCol == null) {
                newHighlight = null;
            }

            // Highlighting is refreshed only when the hovered layer-14 object changes, not every
            // frame.
            if (newHighlight != oldHighlight) {
                HighlightBulldoze();
            }

            oldHighlight = newHighlight;
        }

        public Material matDefault;
        public Material matHighlight;

        GameObject newHighlight, oldHighlight;
        Collider2D highCol;
        /// <summary>
        /// Restores the previously hovered non-static block, then highlights the new one: inside
        /// the build area only in bulldoze mode and only if non-static, outside it for any block
        /// including static ones.
        /// </summary>
        void HighlightBulldoze() {

            if (oldHighlight != null) {
                AfterBlock blockOld = oldHighlight.gameObject.GetComponent<AfterBlock>();
                if (blockOld != null) {
                    if (blockOld.staticBlock == false) {
                        blockOld._spriteRenderer.material = matDefault;
                        blockOld._spriteRenderer.color = Color.white;
                    }
                }
            }
            
            if (bulldoze == true && actionArea == "buildArea") {
                if (newHighlight != null) {
                    AfterBlock blockNew = newHighlight.gameObject.GetComponent<AfterBlock>();
                    if (blockNew != null) {
                        if (blockNew.staticBlock == false) {
                            blockNew._spriteRenderer.material = matHighlight;
                            blockNew._spriteRenderer.color = new Color32(205, 205, 205, 255);
                        }
                    }
                }
            }

            if (actionArea == "nullArea") {
                if (newHighlight != null) {
                    AfterBlock blockNew = newHighlight.gameObject.GetComponent<AfterBlock>();
                    if (blockNew != null) {
                        blockNew._spriteRenderer.material = matHighlight;
                        blockNew._spriteRenderer.color = new Color32(205, 205, 205, 255);
                    }
                }
            }

        }

        public void ContextualActionA() {
            if (actionArea == "buildArea") {
                if (bulldoze == false) {
                    InstantiateBlock();
                } else {
                    DestroyBlock();
                }
            } else {
                SelectBlock();
            }
        }

        /// <summary>
        /// Does nothing without a selection; otherwise blockPlacer decides whether its current
        /// position is free, and the clone goes there under buildParent.
        /// </summary>
        void InstantiateBlock() {
            if (selectedBlock != null) {
                if (blockPlacer.placeable()) {
                    Instantiate(selectedBlock, blockPlacer.transform.position, Quaternion.identity, buildParent);
                } else {
                    Audio.Event("afterlives_obstructed");
                    blockPlacer.ObstructedAnimation();
                }
            }
        }

        /// <summary>
        /// A hit carrying AfterBell rings the bell and then still goes through the block checks
        /// below.
        /// </summary>
        void SelectBlock() {
            Collider2D hit = Physics2D.OverlapPoint(transform.position, 1 << 14);
            if (hit != null) {
                if (hit.GetComponent<AfterBell>() != null) {
                    bell.PlayerFinish();
                }
                
                AfterBlock block = hit.gameObject.GetComponent<AfterBlock>();
                if (block != null) {
                    Audio.Event("afterlives_selectBlock");
                    bulldoze = false;
                    bulldozeButton.sprite = bulldozeButtonSprites[0];
                    cursorSpriteRenderer.sprite = cursorSprites[1];
                    // The clicked palette block itself becomes the template that InstantiateBlock
                    // clones.
                    selectedBlock = hit.gameObject;

                    ghostSprite.sprite = block._spriteRenderer.sprite;
                    blockPlacer.UpdatePlacer(selectedBlock);
                } else {
                    // Matched by GameObject name, so renaming the Bulldozer object stops the
                    // toggle from being reached.
                    if (hit.gameObject.name == "Bulldozer") {
                        BulldozeButton();
                    }
                }
            }
        }

        /// <summary>
        /// Toggles bulldoze mode; switching it off leaves selectedBlock null, so A in the build
        /// area does nothing until a new block is picked.
        /// </summary>
        void BulldozeButton() {
            if (bulldoze != true) {
                Audio.Event("afterlives_selectBulldoze");
                cursorSpriteRenderer.sprite = cursorSprites[2];
                selectedBlock = null;
                ghostSprite.sprite = null;
                blockPlacer.UpdatePlacer(null);
                bulldoze = true;
                bulldozeButton.sprite = bulldozeButtonSprites[1];
            } else {
                Audio.Event("afterlives_selectBlock");
                bulldoze = false;
                bulldozeButton.sprite = bulldozeButtonSprites[0];
                cursorSpriteRenderer.sprite = cursorSprites[0];
            }
        }

        void ClickAnimation() {
            // Finishes any running tweens first so rapid clicks don't stack punch offsets on the
            // cursor.
            cursorSpriteRenderer.transform.DOComplete();
            cursorSpriteRenderer.transform.DOPunchRotation(new Vector3(0, 0, 20), 0.2f);
            cursorSpriteRenderer.transform.DOPunchPosition(new Vector3(0, -0.3f, 0), 0.2f);
        }

        /// <summary>
        /// Removes only a layer-14 collider with an AfterBlock, and only while the hand is in the
        /// build area.
        /// </summary>
        void DestroyBlock() {
            if (actionArea == "buildArea") {
                Collider2D hit = Physics2D.OverlapPoint(transform.position, 1 << 14);
                if (hit != null) {
                    AfterBlock block = hit.gameObject.GetComponent<AfterBlock>();
                    if (block != null) {
                        Audio.Event("afterlives_removeBlock");
                        block.DestroyBlock();
                    }
                }
            }
        }
    }

}
