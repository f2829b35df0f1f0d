/*
 * Animates a save indicator: it slides in by hiddenYOffset, spins in full turns while any Show
 * call is unmatched by Hide, then slides back out and hides. Show and Hide keep a counter. The
 * first Show starts the animation, or waits for a running one to finish, and the spin repeats
 * until the counter is back to zero. HasShownOneAnimation turns true after the first full spin and
 * is what the save routine waits for.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SaveIcon : MonoBehaviour {

    public float showTime = .5f;
    public float hideTime = .5f;
    public float rotationTime = 1f;

    public float hiddenYOffset;
    Vector3 _shownPosition;
    public bool HasShownOneAnimation { get; private set; } = false;
    public bool IsVisible { get; private set; } = false;

    Image _image;

    public static SaveIcon instance;
    /// <summary>
    /// Count of Show calls not yet matched by Hide; Hide never takes it below zero.
    /// </summary>
    private int _showCounter = 0;

    void Start()
    {
        instance = this;
        _image = GetComponentInChildren<Image>();
        _image.enabled = false;
        _shownPosition = transform.localPosition;
        transform.position = _shownPosition + new Vector3(0, hiddenYOffset, 0);
    }

    public void Show()
    {
        if (_showCounter == 0)
        {
            if (!_image.enabled)
            {
                StartCoroutine(AnimateCr());
            }
            else
            {
                // The icon is still on screen, so the new animation starts only once it is hidden,
                // and only if the counter is still above zero by then.
                StartCoroutine(ShowWhenReadyCr());
            }
        }
        _showCounter++;
    }

    public void Hide()
    {
        _showCounter = _showCounter > 0 ? _showCounter - 1 : 0;
    }

    IEnumerator ShowWhenReadyCr()
    {
        while (_image.enabled)
        {
            yield return null;
        }

        if (_showCounter > 0)
        {
            StartCoroutine(AnimateCr());
        }
    }

    IEnumerator AnimateCr()
    {
        _image.enabled = true;
        transform.rotation = Quaternion.Euler(0, 0, 0);
        Vector3 endPosition = _shownPosition + new Vector3(0, hiddenYOffset, 0);
        transform.localPosition = endPosition;
        var tween = transform.DOLocalMove(_shownPosition, showTime).SetEase(Ease.InExpo).Play().SetUpdate(true);
        yield return tween.WaitForCompletion();

        IsVisible = true;
        // SetAutoKill(false) keeps the tween alive so onComplete can Restart it for another turn;
        // Kill ends the wait below and lets the icon slide out.
        var flip = transform.DOLocalRotate(transform.eulerAngles + new Vector3(0, 0, -360), rotationTime, RotateMode.FastBeyond360).SetEase(Ease.InOutBack).SetAutoKill(false).SetUpdate(true);
        flip.onComplete += () =>
        {
            HasShownOneAnimation = true;

            if (_showCounter > 0)
            {
                flip.Restart();
            } else
            {
                flip.Kill(false);
            }
        };
        yield return flip.WaitForKill();

        var returnTween = transform.DOLocalMove(endPosition, hideTime).SetEase(Ease.InExpo).SetUpdate(true);
        yield return returnTween.WaitForCompletion();

        _image.enabled = false;
        IsVisible = false;
        // Reset so the next save waits for a fresh full spin.
        HasShownOneAnimation = false;
        gameObject.transform.DOKill();
    }
}
