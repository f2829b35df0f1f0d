/*
 * Controls a character's mouth sprite and passes eye commands on to Eyes. An expression, looked up
 * by name or emoji code in the FacialExpressionBundle, sets the closed and open mouth sprites and
 * the eye type. Speak, called every frame while talking, switches between those two sprites on a
 * timer. LateUpdate hides the mouth by colour in back views and mirrors it for the front-right
 * view.
 */
using UnityEngine;

public class Face : MonoBehaviour
{
    [Header("Assets")]
    public FacialExpressionBundle facialExpressions;

    public Sprite mouthClosed;
    public Sprite mouthOpen;
    public float speakTime = .2f;
    public float speakTimeRandomness = .05f;

    public float lookMaxDist = 1.5f;
    public GameObject pukePrefab;

    [Header("References")]
    public Eyes eyes;
    public Transform mouthPosition;

    SpriteRenderer _spriteRenderer;
    float _speakTime;

    FacialExpression _currentFacialExpression;
    Character _character;

    Transform _lookingAt;

    void Awake()
    {
        _character = GetComponentInParent<Character>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        SetExpression(":)");
    }

    public void Speak()
    {
        // Adds up frame time, so Speak must be called each frame to animate. With speakTime 0.2,
        // the mouth toggles about five times a second.
        _speakTime += Time.deltaTime;
        if (_speakTime > speakTime)
        {
            _spriteRenderer.sprite = _spriteRenderer.sprite != mouthOpen ? mouthOpen : mouthClosed;
            _speakTime = 0;
        }
    }
    public void ShutUp()
    {
        // 99 is far above the default speakTime of 0.2, so the next Speak call toggles at once and
        // opens the mouth on the first frame of talking.
        _speakTime = 99;
        _spriteRenderer.sprite = mouthClosed;
    }

    public void LookAt(Transform tran)
    {
        _lookingAt = tran;

        eyes.LookAt(tran);
    }

    public void LookDirection(Vector2 direction)
    {
        _lookingAt = null;

        eyes.LookAtRelative(direction);
    }

    public void CloseEyes()
    {
        eyes.ForceCloseEyes();
    }

    public void OpenEyes()
    {
        eyes.UnforceCloseEyes();
    }

    public void SetCryingWhites()
    {
        eyes.SetCryingWhites();
    }
    public void SetNormalWhites()
    {
        eyes.SetNormalWhites();
    }

    public void OpenMouth()
    {
        _spriteRenderer.sprite = mouthOpen;
    }
    public void CloseMouth()
    {
        _spriteRenderer.sprite = mouthClosed;
    }

    public void Puke()
    {
        // Spawned at the mouth under the face, then detached, so it keeps its world position but
        // no longer follows the character.
        Instantiate(pukePrefab, mouthPosition.position, Quaternion.identity, gameObject.transform).transform.SetParent(null);
    }

    public void LookAtNothing()
    {
        _lookingAt = null;

        eyes.LookAtNothing();
    }

    public void SetExpression(string expressionName)
    {
        FacialExpression newFacialExpression = facialExpressions.GetExpression(expressionName);
        // An unknown name leaves the current expression, mouth sprites and eyes unchanged.
        if (!newFacialExpression)
        {
            Debug.Log("Facial expression " + expressionName + " not recognized");
            return;
        }

        _currentFacialExpression = newFacialExpression;

        mouthClosed = _currentFacialExpression.forwardClosed;
        mouthOpen = _currentFacialExpression.forwardOpen;

        eyes.SetEyeType(_currentFacialExpression.eyeType);

        _spriteRenderer.sprite = mouthClosed;
    }

    void LateUpdate()
    {
        // in forward and front left facing only
        bool show = _character.intDirection <= 1;

        // For turn indices 2 and above, the mouth is hidden with a clear colour while the renderer
        // stays enabled.
        _spriteRenderer.color = show ? Color.white : Color.clear;

        _spriteRenderer.flipX = _character.intDirection == 1 && _character.direction.x > 0;
    }

    public void SetupFace()
    {
        // Awake is run by hand so the renderer and Character references exist before SetExpression
        // uses them, even if Unity has not called Awake yet.
        Awake();

        SetExpression("normal");
    }
}
