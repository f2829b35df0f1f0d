/*
 * Tracks one buildable part through grab, drop and placement and keeps SquirrelPlayArea's part
 * list in step. PickUp removes a placed part from the area. PutDown destroys the part when its
 * collider overlaps anything matching obstructFilter, or registers it with the area otherwise.
 * Update recolours a held part to preview which outcome a drop would have.
 */
using UnityEngine;

namespace MiniGames.Squirrel
{
    public class SquirrelObjectMover : MonoBehaviour
    {
        public Collider2D _collider;
        public ContactFilter2D obstructFilter;
        public SpriteRenderer[] spriteRenderers;
        public string type;
        private bool placed;
        private bool grabbed;
        private bool used;
        public SquirrelPrefabMaker prefabParent;
        // Start is called before the first frame update
        void Start()
        {
        }

        public void PutDown()
        {
            grabbed = false;
            // A drop onto an obstruction discards the part. Clearing emptied on its source lets
            // that source's waiting Respawn coroutine refill it.
            if (placedOutsideBuildArea())
            {
                prefabParent.emptied = false;
                Destroy(gameObject);
                
            }
            else
            {
                Highlight();
                SquirrelPlayArea.instance.AddPart(this);
                placed = true;
                // used marks that the part has been placed at least once; only then does Update
                // show the obstruction preview.
                if (!used)
                {
                    used = true;
                }
            }
        }
        
        public void PickUp()
        {
            UnHighlight();
            grabbed = true;
            // Only placed parts are in the area's list, so a part held in the hand does not count
            // toward its type's limit.
            if (placed)
            {
                SquirrelPlayArea.instance.RemovePart(this);
                placed = false;
            }
        }

        public bool placedOutsideBuildArea()
        {
            bool checkPlace;
            Collider2D[] _colliders = new Collider2D[2];
            if (Physics2D.OverlapCollider(_collider, obstructFilter, _colliders) > 0)
            {
                checkPlace = true;
            }
            else
            {
                checkPlace = false;
            }

            return checkPlace;
            
        }

        public void Highlight()
        {
            for (var i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].material = MaterialHolder.instance.spriteLighten;
                spriteRenderers[i].color = new Color32(200, 200, 200, 255);
            }
        }

        public void UnHighlight()
        {
            for (var i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].material = MaterialHolder.instance.spriteDefault;
                spriteRenderers[i].color = new Color32(255, 255, 255, 255);
            }
        }
        
        

        // Update is called once per frame
        void Update()
        {
            if (grabbed)
            {
                // While held, a part that has been placed before turns black with the greyscalable
                // material over an obstruction, where a drop would destroy it, and white with the
                // default material elsewhere. A part that has never been placed is just kept
                // unhighlighted.
                if (used)
                {
                    for (var i = 0; i < spriteRenderers.Length; i++)
                    {
                        Collider2D[] _colliders = new Collider2D[2];
                        if (Physics2D.OverlapCollider(_collider, obstructFilter, _colliders) > 0)
                        {
                            spriteRenderers[i].material =
                                MaterialHolder.instance.spriteGreyscalable;
                            spriteRenderers[i].color = Color.black;
                        }
                        else
                        {
                            spriteRenderers[i].material =
                                MaterialHolder.instance.spriteDefault;
                            spriteRenderers[i].color = Color.white;
                        }
                    }
                }
                else
                {
                    UnHighlight();
                }
            }
        }
    }
}
