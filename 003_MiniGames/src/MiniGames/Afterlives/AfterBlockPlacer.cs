/*
 * Each frame it follows its parent, snaps to the whole-unit grid and tints a preview ("ghost")
 * copy of the selected block. The tint depends on whether the ghost's trigger collider overlaps
 * anything that matches obstructFilter. UpdatePlacer swaps in a new ghost and removes its
 * AfterBlock component, so the preview does not register or fall.
 */
using DG.Tweening;
using UnityEngine;

namespace MiniGames.Afterlives
{
    public class AfterBlockPlacer : MonoBehaviour
    {
        public AfterHand hand;
        public GameObject ghostBlock;
        public ContactFilter2D obstructFilter;
        public SpriteRenderer _spriterenderer;
        private Collider2D _collider;
        bool halfBlockX;
        bool halfBlockY;
        public Material matPlaceable;
        public Material matUnplaceable;

        void Update()
        {
            transform.position = transform.parent.transform.position;
            // Rounds the parent's position to whole units, and adds a half-unit vertical offset
            // when halfBlockY is set.
            transform.position = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), transform.position.z);
            if (halfBlockY)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y + .5f, transform.position.z);
            }

            // Until a block has been selected there is no collider, so the tint is left alone.
            if (_collider != null)
            {
                if (placeable())
                {
                    _spriterenderer.material = matPlaceable;
                    _spriterenderer.color = new Color32(255, 255, 255, 112);
                }
                else
                {
                    _spriterenderer.material = matUnplaceable;
                    _spriterenderer.color = new Color32(0, 0, 0, 112);
                }
            }
        }
        public bool placeable()

        {

            // Any single overlap makes the spot unplaceable, so a buffer of two is enough: only a
            // count above zero matters.
            Collider2D[] colliders = new Collider2D[2];
            if (Physics2D.OverlapCollider(_collider, obstructFilter, colliders) > 0)
                return false;
            else
                return true;
        }

        public void UpdatePlacer(GameObject selectedBlock)
        {
            // The previous ghost is always removed; passing null leaves no preview.
            Destroy(ghostBlock);

            if (selectedBlock != null)
            {
                ghostBlock = GameObject.Instantiate(selectedBlock, this.transform);
                ghostBlock.transform.position = this.transform.position;

                AfterBlock afterBlock = ghostBlock.GetComponent<AfterBlock>();
                if (afterBlock.mixedCollider)
                {
                    // For blocks with a mixed collider, the slant object is removed from the
                    // preview.
                    Destroy(afterBlock.slant);
                }
                // Removing the AfterBlock component means the preview does not act as a falling
                // block.
                Destroy(afterBlock);
                _collider = ghostBlock.GetComponent<Collider2D>();
                // A trigger collider still reports overlaps to OverlapCollider but does not push
                // other bodies.
                _collider.isTrigger = true;
                _spriterenderer = ghostBlock.GetComponentInChildren<SpriteRenderer>();
                _spriterenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
                ghostBlock.layer = 0;
            }


        }

        public void ObstructedAnimation()
        {
            // A short rotation punch on the placer gives feedback when a placement is refused.
            transform.DOPunchRotation(new Vector3(0, 0, 30), .1f, 7);
        }
    }
}
