/*
 * Moves a hand cursor with the left stick of Rewired player 0 and lets it drag, spawn and squeeze
 * minigame pieces with the A button. Each frame, Update moves and clamps the hand,
 * HighlightAndSelect picks the topmost overlapped piece, part source and seal, and an A press or
 * release calls PickUpOrSeal or PutDown. Grabbing a part stops game time through TimeStopper, and
 * dropping it restarts time. The fields _currentObjectMover, _currentPrefabMaker and sealSqueezer
 * hold what the hand is working on between a press and its release.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Rendering;

namespace MiniGames.Squirrel
{
    public class SquirrelHand : MonoBehaviour
    {
        [Header("Movement and speed")]
        public float speedConstant = 8f;

        public int layerCounter = 1;
        public Sprite handOpen;
        public Sprite handClosed;
        public SpriteRenderer handRenderer;

        public TimeStopper timeStopper;
        
        public SquirrelObjectMover _currentObjectMover;
        public ContactFilter2D contactFilter;
        public Collider2D handCollider;

        private Collider2D[] _colliders = new Collider2D[20];
        private SquirrelSeal sealSqueezer;
        private SquirrelPrefabMaker _currentPrefabMaker;
        public float accelSpeedMin;
        public float accelRate;
        public float deaccelRate;
        public AnimationCurve animationCurve;
        public float handRotateAmount;
        public float handRotateLerp;
        public Vector2 minPos;
        public Vector2 maxPos;
        private float handRotation;
        private float speed;
        private float acceledSpeed;
        private Vector2 axis;
        private int _colCount;
        private Vector3 _interactOffset;

        private SquirrelObjectMover selectedObjectMover;
        private SquirrelPrefabMaker selectedPrefabMaker;
        private SquirrelSeal selectedSeal;

        void Update()
        {
            // While a seal is being squeezed, the stick is ignored, so the hand stays on the seal
            // until A is released.
            if (!sealSqueezer)
                axis = new Vector2(ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL"),
                    ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL"));
            else
                axis = Vector2.zero;

            axis = Vector2.ClampMagnitude(axis, 1);

            // The hand tilts toward (-x - y) * handRotateAmount, eased by handRotateLerp each
            // frame; with handRotateAmount 10, a full push to the right aims for -10 degrees.
            handRotation = Mathf.Lerp(handRotation, (-axis.x + -axis.y) * handRotateAmount, handRotateLerp);
            handRenderer.transform.eulerAngles
                = new Vector3(0, 0, handRotation);

            //control acceleration based on how long the stick is held down for
            if (axis.magnitude > 0)
            {
                // acceledSpeed ramps up while the stick is held and decays after release; for
                // example, accelRate 2 takes it from 0.5 to 1 in 0.25 s. Each check runs before
                // its step, so the value can pass 1 or accelSpeedMin by one frame's step.
                if (acceledSpeed < 1f)
                    acceledSpeed += accelRate * Time.unscaledDeltaTime;
            }
            else
            {
                if (acceledSpeed > accelSpeedMin)
                    acceledSpeed -= deaccelRate * Time.unscaledDeltaTime;
            }


            //finalize speed and move hand
            speed = speedConstant * animationCurve.Evaluate(axis.magnitude) * acceledSpeed;
            // Unscaled delta time keeps the hand moving while timeScale is zero during a grab. For
            // example, speedConstant 8, a curve value of 1 and acceledSpeed 1 give 8 units per
            // second.
            transform.Translate(axis * speed * Time.unscaledDeltaTime);

            //keep hand in the maximun possiblle position
            Vector2 LocalPos = transform.localPosition;
            if (LocalPos.x < minPos.x)
                LocalPos.x = minPos.x;
            if (LocalPos.y < minPos.y)
                LocalPos.y = minPos.y;
            if (LocalPos.x > maxPos.x)
                LocalPos.x = maxPos.x;
            if (LocalPos.y > maxPos.y)
                LocalPos.y = maxPos.y;
            transform.localPosition = LocalPos;

            HighlightAndSelect();

            // A works as press-and-hold. The press grabs or squeezes, or drops a part that is
            // already held, and the release drops the held part and relaxes the seal.
            if (ReInput.players.GetPlayer(0).GetButtonDown("A"))
            {
                if (_currentObjectMover)
                {
                    PutDown();
                }
                else
                {
                    PickUpOrSeal();
                }
            }

            if (ReInput.players.GetPlayer(0).GetButtonUp("A"))
            {
                if (_currentObjectMover)
                {
                    PutDown();
                    _currentObjectMover = null;
                }

                if (sealSqueezer)
                {
                    sealSqueezer.UnPoke();
                    sealSqueezer = null;
                }
            }

            //if we are holding an object move it with the hand
            if (_currentObjectMover)
            {
                // The held part keeps the offset recorded at grab time, so its pivot does not snap
                // to the hand.
                _currentObjectMover.transform.position =
                    transform.position - _interactOffset;
            }

            if (_currentObjectMover || sealSqueezer)
            {
                handRenderer.sprite = handClosed;
            }
            else
            {
                handRenderer.sprite = handOpen;
            }
        }

        private void HighlightAndSelect()
        {
            selectedSeal = null;
            _colCount = Physics2D.OverlapCollider(handCollider, contactFilter, _colliders);
            SquirrelObjectMover overlappingObject = null;
            SquirrelPrefabMaker overlappingPrefab = null;

            //check overlapping objects and grab the one with highest layer order
            var maxLayer = -1;
            // Only colliders with a SortingGroup in their parents compete. The highest
            // sortingOrder wins, ties keep the earlier result, and if no collider has a
            // SortingGroup, nothing is selected.
            var maxlayerindex = -1;
            for (var i = 0; i < _colCount; i++)
            {
                SortingGroup layer = _colliders[i].GetComponentInParent<SortingGroup>();
                if (layer && layer.sortingOrder > maxLayer)
                {
                    maxlayerindex = i;
                    maxLayer = layer.sortingOrder;
                }
            }

            if (maxlayerindex >= 0)
            {
                // The mover is searched for in the parents, while the part source and the seal
                // must sit on the winning collider's own object.
                overlappingObject = _colliders[maxlayerindex].GetComponentInParent<SquirrelObjectMover>();
                overlappingPrefab = _colliders[maxlayerindex].GetComponent<SquirrelPrefabMaker>();

                //also grab the seal while you are there
                selectedSeal = _colliders[maxlayerindex].GetComponent<SquirrelSeal>();
            }
            else
            {
                overlappingObject = null;
                overlappingPrefab = null;
            }


            // Highlight and UnHighlight are called only when the selection changes, not on every
            // frame the hand stays over the same part.
            if (overlappingObject != selectedObjectMover)
            {
                if (selectedObjectMover)
                    selectedObjectMover.UnHighlight();
                selectedObjectMover = overlappingObject;
                if (selectedObjectMover)
                    selectedObjectMover.Highlight();
            }

            if (overlappingPrefab != selectedPrefabMaker)
            {
                if (selectedPrefabMaker)
                    selectedPrefabMaker.UnHighlight();
                selectedPrefabMaker = overlappingPrefab;
                if (selectedPrefabMaker)
                    selectedPrefabMaker.Highlight();
            }
        }

        private void PutDown()
        {
            Audio.Event("sq_game_release_thing");
            _currentObjectMover.PutDown();
            _currentObjectMover = null;
            timeStopper.StartTime();
            //if there is a prefab ping pong it back up
            if (_currentPrefabMaker)
            {
                // Respawn runs as a coroutine on the hand, so it keeps going even when the dropped
                // part is destroyed by its own PutDown.
                StartCoroutine(_currentPrefabMaker.Respawn());
                _currentPrefabMaker = null;
            }
        }

        void PickUpOrSeal()
        {
            _currentObjectMover = selectedObjectMover;
            _currentPrefabMaker = selectedPrefabMaker;

            sealSqueezer = selectedSeal;

            // A selected seal takes priority. Otherwise an existing part is grabbed, and a new one
            // is spawned from the part source only when no part is under the hand.
            if (sealSqueezer)
                sealSqueezer.Squeeze();
            else 
            if (!_currentObjectMover)
            {
                //are you able to instansiate an object?
                if (_currentPrefabMaker && SquirrelPlayArea.instance.PartAvailable(_currentPrefabMaker.type))
                {
                    // The spawned part appears at the hand under the hand's parent and is linked
                    // to its source through prefabParent, which its PutDown uses when discarding
                    // it.
                    _currentObjectMover = Instantiate(_currentPrefabMaker.prefab, transform.position,
                        Quaternion.identity, transform.parent).GetComponent<SquirrelObjectMover>();
                    _currentObjectMover.prefabParent = _currentPrefabMaker;
                    _currentObjectMover.PickUp();
                    _currentPrefabMaker.TakePrefab();
                    // The offset is taken from the source's position, so the new part is drawn
                    // where the source sits and then follows the hand by that offset.
                    _interactOffset = transform.position - _currentPrefabMaker.transform.position;
                }
            }
            else
            {
                _currentObjectMover.PickUp();
                _interactOffset = transform.position - _currentObjectMover.transform.position;
            }

            if (_currentObjectMover)
            {
                Audio.Event("sq_game_grab_thing");
                // Any successful grab freezes time and gives the part the next layerCounter value.
                // Starting at 1, the first grab gets order 1 and the next gets 2, so the most
                // recently grabbed part wins later overlap checks.
                timeStopper.StopTime();
                //change object to a specific higher layer
                _currentObjectMover.GetComponent<SortingGroup>().sortingOrder = layerCounter++;
            }
        }
    }
}
