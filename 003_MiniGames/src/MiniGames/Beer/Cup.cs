/*
 * The player tilts the glass with the left stick and holds A to fill it, and the tilt picks the
 * foam/beer mix through foamToBeerRatio. Every frame, Vol2Height turns the volumes into liquid
 * heights for the glass's current angle. Overflow is drained and shown through PouringOut, and the
 * sprites are scaled to match. Pressing B sends the fill fractions to OrderMachine. DeliverCr then
 * slides the glass away, resets it and chains into GetCupCr, which waits for SetGetMoreCups(true)
 * before bringing in a new glass. isDeliverState blocks input during both transitions.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;

namespace MiniGames.Beer
{
    public class Cup : MonoBehaviour
    {
        public float tiltSpeed = 1.5f;
        public float beerSpeed = 0.2f;
        public float foamSpeed = 0.4f;
        public Vector2 glassDimensions = new Vector2(1, 2);
        public float foamLerp = 0.05f;
        public float pourSpeed = 5;
        public Color beerColor = Color.yellow;
        public Color foamColor = Color.white;


        /// <summary>
        /// 1 means upright (normalTransform) and 0 fully tilted (tiltedTransform); it serves as the
        /// interpolation factor between the two.
        /// </summary>
        private float _tiltValue = 1;
        public Transform normalTransform;
        public Transform tiltedTransform;
        public Transform deliverTransform;
        public Transform deliverOffScreenTransform;
        public Transform offScreenTransform;
        public SpriteRenderer beerSprite;
        public SpriteRenderer foamSprite;
        public Transform liquidPosition;
        public PouringOut pourOut;
        public OrderMachine orderMachine;
        public float padding;
        public AnimationCurve foamToBeerRatio;
        public bool isDeliverState { get; private set; }
        [Header("Delivery Properties")]
        public float deliverTime;

        private float _beerVolume;
        private float _potentialFoamVolume;
        private float _foamVolume;
        private bool _isSpilling;
        /// <summary>
        /// Area of the rectangular glass, x * y, which is 2 with the defaults; delivered amounts
        /// are divided by it to get fractions.
        /// </summary>
        private float _cupVolume;
        private bool _keepGettingMoreCups;

        public struct LiquidData
        {
            public float height;
            public bool isSpilling;
            public float extraHeight;
        }

        private void Awake()
        {
            beerSprite.transform.localScale = new Vector3(1, 0, 1);
            _cupVolume = glassDimensions.x * glassDimensions.y;
        }

        void Start()
        {

            StartCoroutine(GetCupCr());
        }

        void Update()
        {
            if (ReInput.players.GetPlayer(0).GetButtonDown("B"))
            {
                // The threshold is an absolute volume of 1, which is half the default glass of 2.
                if (_beerVolume < 1)
                {
                    DialogueElk.instance.dialogueRunner.StartDialogue("Beer_Deliver_Empty");
                }

                else if (!isDeliverState)
                {
                    // Sent as fractions of the glass; for example, 1.5 beer in a glass of 2 is
                    // delivered as 0.75.
                    orderMachine.DeliverBeer(_foamVolume / _cupVolume, _beerVolume / _cupVolume);
                    StartCoroutine(DeliverCr());
                }

            }

            Vector2 input = isDeliverState ? new Vector2(0, 0) : new Vector2(ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL"), ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL"));
            // Right on the stick raises the value toward upright and up lowers it. At tiltSpeed
            // 1.5, a full swing from 0 to 1 takes about 0.67 seconds.
            _tiltValue += (input.x - input.y) * Time.deltaTime * tiltSpeed;
            _tiltValue = Mathf.Clamp(_tiltValue, 0, 1);


            if (ReInput.players.GetPlayer(0).GetButton("A") && !isDeliverState)
            {
                // With a curve value r, foam grows by foamSpeed * r and beer by beerSpeed * (1 -
                // r) per second. For example, r = 0.5 gives 0.2 foam and 0.1 beer per second.
                _potentialFoamVolume += Time.deltaTime * foamSpeed * foamToBeerRatio.Evaluate(_tiltValue);
                _beerVolume += Time.deltaTime * beerSpeed * (1 - foamToBeerRatio.Evaluate(_tiltValue));
            }


            // The visible foam eases toward its target by foamLerp of the gap each frame, so the
            // settle speed depends on the frame rate.
            _foamVolume = Mathf.Lerp(_foamVolume, _potentialFoamVolume, foamLerp);




            LiquidData beerData = Vol2Height(_beerVolume);
            float beerHeight = beerData.height;

            // Foam sits on the beer, so its level is computed from the combined volume.
            LiquidData foamData = Vol2Height(_beerVolume + _foamVolume);
            float foamHeight = foamData.height;

            // Overflow drains in proportion to how far the level is above the rim. Foam always
            // drains first, and beer drains only when the beer level itself is over the rim. The
            // clamps keep both foam values non-negative and the shown foam no larger than its
            // target.
            if (foamData.isSpilling)
            {
                _potentialFoamVolume -= Time.deltaTime * pourSpeed * foamData.extraHeight;
                _foamVolume -= Time.deltaTime * pourSpeed * foamData.extraHeight;
                _potentialFoamVolume = Mathf.Max(0, _potentialFoamVolume);
                _foamVolume = Mathf.Max(0, _foamVolume);
                _foamVolume = Mathf.Min(_potentialFoamVolume, _foamVolume);

                if (beerData.isSpilling)
                {
                    _beerVolume -= Time.deltaTime * pourSpeed * beerData.extraHeight;
                    // The spill stream takes the beer colour when beer overflows, and the foam
                    // colour otherwise.
                    pourOut.SetPour(true, foamData.extraHeight, beerColor);
                }
                else
                {
                    pourOut.SetPour(true, foamData.extraHeight, foamColor);
                }
                
            }
            else
            {

                pourOut.SetPour(false, 0, foamColor);
            }





            beerSprite.transform.localScale = new Vector3(7, beerHeight + padding, 1);

            foamSprite.transform.localPosition = new Vector2(0, foamHeight + padding);

            Audio.Rtpc("rtpc_beer_percentage", _beerVolume / _cupVolume);


            // During delivery the tweens move the glass, so the tilt pose is skipped.
            if (isDeliverState) return;
            // Unclamped lerp is fine here, because _tiltValue is already clamped to 0..1.
            transform.position = Vector3.LerpUnclamped(tiltedTransform.position, normalTransform.position, _tiltValue);
            transform.rotation = Quaternion.LerpUnclamped(tiltedTransform.rotation, normalTransform.rotation, _tiltValue);
        }

        /// <summary>
        /// Models the glass as a rectangle, glassDimensions.x wide and y tall, tilted by its angle
        /// to liquidPosition, which LiquidPosition keeps near level. Returns the liquid height,
        /// whether it passes the rim and by how much.
        /// </summary>
        LiquidData Vol2Height(float vol)
        {
            float angle = Quaternion.Angle(transform.rotation, liquidPosition.rotation);

            float angleRad = angle * Mathf.Deg2Rad;
            // Volume of the triangular wedge that fills before the surface covers the whole
            // bottom: x² * tan(a) / 2. With x = 1 and a = 45°, that is 0.5.
            float angleWallHeight = glassDimensions.x * glassDimensions.x * Mathf.Tan((angleRad)) * .5f;
            // Vertical extent of the side wall, y * cos(a).
            float remainingWall = glassDimensions.y * Mathf.Sin(Mathf.PI / 2 - (angleRad));
            // Height difference across the tilted bottom, x * sin(a).
            float bottomWallHeight = Mathf.Sin(angleRad) * glassDimensions.x;
            float height = 0;
            bool isSpilling = false;
            float extraHeight = 0;
            if (remainingWall < bottomWallHeight)
            {
                // The liquid is a triangle, and its height follows from the volume. For example,
                // vol 0.5 at 45° gives sqrt(2 * 0.5 * 0.5 * 0.5) ≈ 0.71.
                float liquidOnBottom = 2 * vol * Mathf.Sin(angleRad) * Mathf.Cos(angleRad);
                height = Mathf.Sqrt(liquidOnBottom);
                if (height > remainingWall)
                {
                    isSpilling = true;
                    extraHeight = height - remainingWall;
                }


            }
            else
            {
                if (vol > angleWallHeight)
                {
                    // Past the wedge, the extra volume raises a flat level by (vol - wedge) *
                    // cos(a) / x. Upright with x = 1 and y = 2, vol 1.5 gives h = 1.5 against max
                    // = 2, so no spill; vol 2.5 spills by 0.5.
                    float h = (vol - angleWallHeight) * Mathf.Cos(angleRad) / glassDimensions.x;
                    height = bottomWallHeight + h;
                    float max = glassDimensions.y * Mathf.Sin(Mathf.PI / 2 - (angleRad)) - bottomWallHeight;

                    if (h > max)
                    {
                        isSpilling = true;
                        extraHeight = h - max;
                    }
                }
                else
                {

                    float liquidOnBottom = 2 * vol * Mathf.Sin(angleRad) * Mathf.Cos(angleRad);
                    height = Mathf.Sqrt(liquidOnBottom);

                }
            }


            return new LiquidData
            {
                height = height,
                isSpilling = isSpilling,
                extraHeight = extraHeight
            };
        }

        public void SetGetMoreCups(bool doIt)
        {
            // Gate read by GetCupCr; a new glass arrives only while this is true.
            _keepGettingMoreCups = doIt;
        }

        System.Collections.IEnumerator GetCupCr()
        {
            // Input stays locked from the moment the glass is parked off screen until the jump-in
            // tween completes.
            isDeliverState = true;
            transform.position = offScreenTransform.position;
            yield return new WaitUntil(() => _keepGettingMoreCups);
            Audio.Event("bar_beer_glass_in");


            yield return transform.DOJump(normalTransform.position, 3, 1, deliverTime).WaitForCompletion();
            Audio.Event("bar_beer_glass_in_impact");
            isDeliverState = false;

        }

        System.Collections.IEnumerator DeliverCr()
        {
            isDeliverState = true;
            // The rotation tween is not yielded, so the glass straightens while it slides.
            transform.DORotateQuaternion(Quaternion.identity, deliverTime).WaitForCompletion();
            Audio.Event("bar_beer_glass_deliver_start");
            yield return transform.DOMove(deliverTransform.position, deliverTime).WaitForCompletion();
            Audio.Event("bar_beer_glass_deliver_slide");
            yield return transform.DOMove(deliverOffScreenTransform.position, deliverTime).WaitForCompletion();



            // The volumes and tilt are reset only after the glass has left the screen, so the
            // contents stay visible during the slide.
            _potentialFoamVolume = 0;
            _foamVolume = 0;
            _beerVolume = 0;
            _tiltValue = 1;

            // Each delivery chains into fetching the next glass.
            yield return StartCoroutine(GetCupCr());
        }
    }
}
