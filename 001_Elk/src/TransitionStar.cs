/*
 * Animates a short-lived star. It pops in at a varied scale, jitters its position every frame, and
 * changes sprite every secondsPerFrame using a GrabBag sized to the sprite array. After more than
 * lifetimeCount changes, it shrinks away and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TransitionStar : MonoBehaviour
{
    public Sprite[] sprites;
    public int lifetimeCount;
    public float secondsPerFrame;
    public float scaleRandomness;
    GrabBag _grabBag;
    float _timeSinceLastFrame;
    Image _image;
    int _spriteCount;
    bool _done;

    void Start()
    {
        // The base scale is half size, varied by ±scaleRandomness. For example, 0.2 gives a scale
        // between 0.4 and 0.6.
        transform.localScale = Vector3.one / 2 * (1 + UnityEngine.Random.Range(-scaleRandomness, scaleRandomness));
        transform.DOPunchScale(0.5f * Vector3.one, 0.2f, elasticity: 1);
        _grabBag = new GrabBag(sprites.Length);
        _image = GetComponent<Image>();
        _image.sprite = sprites[_grabBag.Grab()];
    }

    void Update()
    {
        // The jitter comes before the _done check, so it keeps going while the shrink tween plays.
        transform.position += new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0);

        if (_done) return;
        _timeSinceLastFrame += Time.deltaTime;

        if(_timeSinceLastFrame > secondsPerFrame)
        {
            // Example: with lifetimeCount 3, the counter reaches 4 after four changes, so the
            // starting sprite plus four more are shown before the shrink.
            if (_spriteCount > lifetimeCount)
            {
                _done = true;
                 transform.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(()=>Destroy(gameObject));
            }
            else
            { 
                _image.sprite = sprites[_grabBag.Grab()];
                _spriteCount++;
                _timeSinceLastFrame = 0;
            }
        }
    }
}
