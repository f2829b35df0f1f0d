/*
 * Each non-static block created under a parent named "buildArea" registers with the game manager,
 * snaps to whole-unit coordinates and falls at a fixed speed until its first collision. On that
 * collision it is destroyed if the other block is slanted; otherwise it sticks, turns kinematic
 * and becomes a child of the block it landed on. That parenting builds each stack as a transform
 * hierarchy. Destroying a block walks its children and calls fallStarter, and Fall passes the same
 * call further up. A destroyed block is thrown off with physics, unregistered from the game
 * manager and removed three seconds later.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

namespace MiniGames.Afterlives
{
    public class AfterBlock : MonoBehaviour
    {
        /// <summary>
        /// Negative, so the velocity points down; DestroyAnimation uses -fallSpeed * 2, which
        /// throws debris upward at 30 units per second.
        /// </summary>
        private float fallSpeed = -15f;
        public SpriteRenderer _spriteRenderer;
        public Transform tempParent;
        public GameObject slant;
        private Rigidbody2D rb;
        private Collider2D _collider;
        public bool blockStuck;
        public bool slanted;
        public Transform cameraTransform;
        public Afterlives gameManager;
        /// <summary>
        /// Recorded when a fall begins and compared with yPosAtFallEnd on landing; the landing
        /// shake plays only when the two snapped heights differ.
        /// </summary>
        private float yPosAtFallStart;
        private float yPosAtFallEnd;
        private bool isGhostBlock;
        public bool staticBlock;
        public bool mixedCollider;
        private bool destroyed;
        // Start is called before the first frame update
        void Start()
        {
            rb = this.gameObject.GetComponent<Rigidbody2D>();
            _spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
            _collider = gameObject.GetComponent<Collider2D>();
            // Requires a parent transform, since its name is read directly.
            if (transform.parent.name == "buildArea" && !staticBlock)
            {
                gameManager.AddBlock();
                // Rounds to the nearest whole unit, for example (2.4, 5.6) becomes (2, 6), so
                // blocks line up on a grid.
                transform.position = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), transform.position.z);
                yPosAtFallStart = transform.position.y;
                // Higher blocks get a higher sorting order and are drawn over the blocks below
                // them.
                _spriteRenderer.sortingOrder = Mathf.RoundToInt(transform.position.y);
                rb.velocity = new Vector2(0, fallSpeed);
                Audio.Event("afterlives_placeBlock",gameObject,false);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // The sorting order follows the height only while the block moves; a stuck block keeps
            // its last value. A destroyed block that was still falling uses -y, so its order rises
            // as it drops.
            if (!blockStuck)
            {
                if (!destroyed)
                    _spriteRenderer.sortingOrder = Mathf.RoundToInt(transform.position.y );
                else
                    _spriteRenderer.sortingOrder = Mathf.RoundToInt((-transform.position.y ));
            }
            
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (!blockStuck)
            {
                // Every object this block can collide with must carry an AfterBlock, because the
                // result is used without a null check.
                if (collision.gameObject.GetComponent<AfterBlock>().slanted)
                {
                    Audio.Event("afterlives_destroyBlock",gameObject,false);
                    DestroyBlock();
                }
                else
                {
                    Audio.Event("afterlives_stuckBlock", gameObject, false);
                    //Arrive on Table
                    blockStuck = true;
                    rb.velocity = Vector2.zero;
                    // Kinematic plus zero velocity stops physics from pushing the landed block,
                    // and discrete detection is enough while it stays still.
                    rb.isKinematic = true;
                    rb.collisionDetectionMode = CollisionDetectionMode2D.Discrete;
                    // Parenting to the block below lets that block find this one among its
                    // children when it is destroyed.
                    transform.SetParent(collision.transform);
                    transform.position = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), transform.position.z);
                    yPosAtFallEnd = transform.position.y;

                    // For example, a block that started at y 6 and snapped to y 3 gets the punch
                    // and shake; one that ends at its starting height does not.
                    if (yPosAtFallEnd != yPosAtFallStart)
                    {
                        // Integer Random.Range, so the punch angle is a whole number from -5 to 4
                        // degrees.
                        _spriteRenderer.transform.DOPunchRotation(new Vector3(0, 0, Random.Range(-5, 5)), .2f, 5);
                        _spriteRenderer.transform.DOShakePosition(.2f, .08f, 2, 20, false);
                    }
                    
                }
            }
        }
        public void DestroyBlock()
        {
            if (!staticBlock)
            {


                if (slant != null) Destroy(slant);
                // With one child or none, nothing is started. Otherwise every child that carries
                // an AfterBlock, checked from the last down to index 0, begins to fall.
                if (transform.childCount > 1)
                {
                    for (int i = transform.childCount - 1; i >= 0; i--)
                    {
                        AfterBlock above = transform.GetChild(i).gameObject.GetComponent<AfterBlock>();
                        if (above != null)
                        {
                            //Blocks above will start falling
                            above.fallStarter();
                        }
                    }
                }

                

                StartCoroutine(DestroyAnimation());
            }
        }

        IEnumerator DestroyAnimation()
        {
            // Completing the running camera tween first keeps repeated shakes from stacking an
            // offset on the camera.
            cameraTransform.DOComplete();
            cameraTransform.DOShakePosition(.07f, .08f, 5, 90, false);
         
            _spriteRenderer.sortingOrder = 300;
            _spriteRenderer.sortingLayerName = "Foreground";
            destroyed = true;

            // Removing the collider lets the debris fall through the other blocks. Gravity 10, an
            // upward speed of 30, a random sideways speed from -10 to 9 and a random torque
            // together make it tumble off screen.
            rb.isKinematic = false;
            rb.constraints = RigidbodyConstraints2D.None;
            Destroy(_collider);
            rb.gravityScale = 10;
            rb.velocity = new Vector2(Random.Range(-10, 10), -fallSpeed * 2);
            rb.AddTorque(Random.Range(-300, 300));

            
            gameManager.RemoveBlock();




            // The object stays alive for three seconds so the fall stays visible, then it is
            // destroyed.
            yield return new WaitForSeconds(3);
            Destroy(gameObject);
            yield break;
        }

        /// <summary>
        /// Records the start height before falling, so the landing check in OnCollisionEnter2D
        /// compares against the current position.
        /// </summary>
        public void fallStarter()
        {
            yPosAtFallStart = transform.position.y;
            StartCoroutine(Fall());
        }

        public IEnumerator Fall()
        {
            // The block detaches at once, but physics only resumes after 0.1 seconds.
            transform.parent = tempParent;
            yield return new WaitForSeconds(0.1f);
            blockStuck = false;
            // Continuous detection while moving helps a fast-falling block register its landing
            // instead of passing through.
            rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            rb.isKinematic = false;
            rb.velocity = new Vector2(0, fallSpeed);
            // Children from the last down to index 1 that carry an AfterBlock are detached and
            // told to fall. Each of them repeats this step in its own Fall, so the whole stack
            // above comes down.
            if (transform.childCount > 1)
            {
                //Get all childnodes except base block
                for (int i = transform.childCount - 1; i > 0; i--)
                {
                    AfterBlock above = transform.GetChild(i).gameObject.GetComponent<AfterBlock>();
                    if (above != null)
                    {
                        //Blocks above will start falling
                        above.transform.parent = tempParent;
                        above.fallStarter();
                    }
                }
            }

            yield return null;
        }
    }
}
