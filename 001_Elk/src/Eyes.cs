/*
 * Drives a character's eye layers: pupils, closed lids, half lids and a swappable whites sprite.
 * Update places the pupils, starts timed blinks and tracks whether the character faces front.
 * UpdateActive then switches the layers from three pieces of state: facing, open or closed, and
 * the current EyeType. ForceCloseEyes keeps the eyes shut through blinks and expression changes
 * until UnforceCloseEyes. LateUpdate mirrors the layers for the front-right view.
 */
using System.Collections;
using UnityEngine;

public class Eyes : MonoBehaviour
{
    public float lookDistance;

    public SpriteRenderer pupils;

    public SpriteRenderer lids;

    public SpriteRenderer halfLids;
    public float halfLidPupilOffset = -.028f;
    public float halfLidClampY = .02f;

    public SpriteRenderer eyeWhites;
    public SpriteRenderer cryingEyes;

    public float blinkFreq;
    public float blinkTime;
    public float blinkTimeRandom;

    public Transform defaultLookTarget;
    public float lookToSidesAmount;
    
    /// <summary>
    /// Null means no target, so the pupils fall back to the facing-based side offset.
    /// </summary>
    Transform _lookTarget;
    /// <summary>
    /// Holds a reference time pushed ahead by up to blinkTimeRandom seconds; a blink starts once
    /// more than blinkFreq seconds have passed since it.
    /// </summary>
    float _timeOfLastBlink;

    Character _character;
    EyeType _currentEyeType;

    bool _forceClosed = false;
    bool _isCharacterFrontFacing = true;
    bool _areOpen= true;

    /// <summary>
    /// UpdateActive toggles only this renderer and leaves the other whites sprite as it was, so the
    /// swap methods hide the old one first.
    /// </summary>
    SpriteRenderer _currentWhites;

    public bool doFlipping = true;

    void Awake()
    {
        _character = GetComponentInParent<Character>();
        // A random start offset, so characters created together get different blink timings.
        _timeOfLastBlink = Time.time + (Random.value * blinkTimeRandom);
        _currentWhites = eyeWhites;
    }

    public void SetEyeType(EyeType eyeType)
    {
        _currentEyeType = eyeType;
        // Refreshes the layers for the new type. While forced closed, OpenEyes returns early, so
        // the type is stored and shown once the eyes are unforced.
        OpenEyes();
    }

    public void LookAt(Transform target)
    {
        _lookTarget = target;
    }
    
    public void LookAtNothing()
    {
        _lookTarget = null;
    }

    public void LookAtRelative(Vector2 direction)
    {
        _lookTarget = defaultLookTarget;
        // Moves the shared defaultLookTarget to the eye position plus the offset and uses it as
        // the target. Update normalizes the offset, so only its direction matters, not its length.
        defaultLookTarget.position = transform.position + (Vector3)direction;
    }

    public void ForceCloseEyes()
    {
        _forceClosed = true;
        CloseEyes();
    }

    public void UnforceCloseEyes()
    {
        _forceClosed = false;
        OpenEyes();
    }

    void CloseEyes()
    {
        _areOpen = false;
        UpdateActive();
    }

    void OpenEyes()
    {
        if (_forceClosed)
        {
            return;
        }

        _areOpen = true;
        UpdateActive();
    }

    public void SetCryingWhites()
    {
        if (_currentWhites)
        {
            _currentWhites.gameObject.SetActive(false);
        }
        _currentWhites = cryingEyes;
        UpdateActive();
    }
    public void SetNormalWhites()
    {
        if (_currentWhites)
        {
            _currentWhites.gameObject.SetActive(false);
        }
        _currentWhites = eyeWhites;
        UpdateActive();
    }

    void UpdateActive()
    {
        if (!_isCharacterFrontFacing)
        {
            lids.gameObject.SetActive(false);
            pupils.gameObject.SetActive(false);
            halfLids.gameObject.SetActive(false);
            if (_currentWhites)
            {
                _currentWhites.gameObject.SetActive(false);
            }
        }
        else if (!_areOpen)
        {
            lids.gameObject.SetActive(true);
            pupils.gameObject.SetActive(false);
            halfLids.gameObject.SetActive(false);
            if (_currentWhites)
            {
                _currentWhites.gameObject.SetActive(false);
            }

            // While closed, only the blank type changes anything: it hides the lids too, so blank
            // eyes show nothing during a blink.
            switch (_currentEyeType)
            {
                case EyeType.blank:
                    lids.gameObject.SetActive(false);
                    break;
                case EyeType.halfLids:
                    break;
                case EyeType.closed:
                    break;
                case EyeType.normal:
                    break;
            }
        }
        else
        {
            lids.gameObject.SetActive(false);
            pupils.gameObject.SetActive(true);
            halfLids.gameObject.SetActive(false);
            if (_currentWhites)
            {
                _currentWhites.gameObject.SetActive(true);
            }

            // Open eyes start as pupils plus whites, then the type adjusts them: blank hides both,
            // halfLids adds the half lids, closed shows the lids instead, and normal keeps the
            // default.
            switch (_currentEyeType)
            {
                case EyeType.blank:
                    pupils.gameObject.SetActive(false);
                    if (_currentWhites)
                    {
                        _currentWhites.gameObject.SetActive(false);
                    }
                    break;
                case EyeType.halfLids:
                    halfLids.gameObject.SetActive(true);
                    break;
                case EyeType.closed:
                    lids.gameObject.SetActive(true);
                    pupils.gameObject.SetActive(false);
                    if (_currentWhites)
                    {
                        _currentWhites.gameObject.SetActive(false);
                    }
                    break;
            }
        }
    }

    void Update()
    {
        if (_lookTarget)
        {
            // Places the pupils in world space, lookDistance from the eye centre along the line to
            // the target, however far away the target is.
            pupils.transform.position = transform.position + ((_lookTarget.position - transform.position).normalized * lookDistance);
        }
        else
        {
            // Example: with lookToSidesAmount 0.02, turn index 1 and negative direction.x, x =
            // -0.02; index 0 gives 0, centred. Mathf.Sign returns 1 for zero, so an x of 0 counts
            // as right.
            pupils.transform.localPosition = new Vector3(Mathf.Sign(_character.direction.x) * lookToSidesAmount * _character.intDirection, 0);
        }

        if (_currentEyeType == EyeType.halfLids)
        {
            var pupilPos = pupils.transform.localPosition;
            // Example with the defaults: a y of 0.05 is clamped to 0.02, then lowered by 0.028 to
            // -0.008. Without a target, y starts at 0 and ends at -0.028. The position is reset
            // above every frame, so the offset does not build up.
            pupilPos.y = Mathf.Clamp(pupilPos.y, -halfLidClampY, halfLidClampY);
            pupilPos += Vector3.up * halfLidPupilOffset;
            pupils.transform.localPosition = pupilPos;
        }

        if (Time.time - _timeOfLastBlink > blinkFreq)
        {
            // BlinkCr moves the reference time forward at once, so this fires once per interval,
            // not on every frame of the wait.
            StartCoroutine(BlinkCr());
        }

        // Indices 0 and 1 count as front-facing. The layers are refreshed only when this changes,
        // not every frame.
        bool characterIsFrontFacing = _character.intDirection < 2;
        if (_isCharacterFrontFacing != characterIsFrontFacing)
        {
            _isCharacterFrontFacing = characterIsFrontFacing;
            UpdateActive();
        }
    }

    void LateUpdate()
    {
        if (!doFlipping)
        {
            return;
        }

        // Mirrors only for turn index 1 while facing right, the same rule Face uses for the mouth.
        bool flipThatShit = _character.intDirection == 1 && _character.direction.x > 0;

        lids.flipX = flipThatShit;
        pupils.flipX = flipThatShit;
        halfLids.flipX = flipThatShit;

        eyeWhites.flipX = flipThatShit;
        if (cryingEyes)
        {
            cryingEyes.flipX = flipThatShit;
        }
    }

    IEnumerator BlinkCr()
    {
        // The next interval is blinkFreq plus up to blinkTimeRandom seconds. For example,
        // blinkFreq 3, blinkTimeRandom 2 and a random value of 0.5 put the next blink about 4
        // seconds after this one.
        _timeOfLastBlink = Time.time + (Random.value * blinkTimeRandom);

        CloseEyes();

        yield return new WaitForSeconds(blinkTime);

        // Skipped if the eyes were force-closed during the blink.
        OpenEyes();
    }
}
