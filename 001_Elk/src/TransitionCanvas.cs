/*
 * Runs a full-screen transition whenever anything holds a transition lock. Each run uses
 * customTransition if one is set, otherwise defaultTransition, and covers the screen, setting
 * isCompletelyOpaque. It waits until every transition lock is gone, may narrate, then uncovers the
 * screen and clears customTransition so the next run uses the default. Other code waits on
 * isCompletelyOpaque to make changes unseen, and on isCompletelyTransparent, which is true
 * whenever no run is active.
 */
using System.Collections;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class TransitionCanvas : MonoBehaviour
{
    public static TransitionCanvas instance;
    public TransitionData defaultTransition;
    /// <summary>
    /// Used by the next run only, and cleared when that run ends or when Stop is called.
    /// </summary>
    public TransitionData customTransition;
    TransitionData _currentTransition;

    [Header("References")]
    public Image transitionImage;
    public GameObject dreamTransitionObject;
    public GameObject loadingImage;

    /// <summary>
    /// Set once the screen is covered and cleared as uncovering begins, except in intoDream, which
    /// clears it after the dream effect.
    /// </summary>
    public bool isCompletelyOpaque { get; private set; }
    /// <summary>
    /// Means only that no transition coroutine is running, not that the image alpha is zero.
    /// </summary>
    public bool isCompletelyTransparent { get { return !isInUse; } }
    public bool isInUse { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (!isInUse && LockManager.CheckLock(LockManager.LockType.transition))
        {
            // isInUse is set before the coroutine first yields, so Update does not start a second
            // one.
            StartCoroutine(TransitionCr());
        }
    }

    /// <summary>
    /// Ends any running transition at once and resets the state fields, leaving the image enabled
    /// but clear. DOKill ends the fade tweens so they cannot finish later.
    /// </summary>
    public void Stop()
    {
        StopAllCoroutines();
        _currentTransition = null;
        customTransition = null;
        isInUse = false;
        transitionImage.color = Color.clear;
        isCompletelyOpaque = false;
        dreamTransitionObject.SetActive(false);
        transitionImage.enabled = true;
        loadingImage.SetActive(false);
        transitionImage.DOKill();
    }

    IEnumerator TransitionCr()
    {
        // Chosen once per run. Because the end of the run clears customTransition, one assigned
        // during a run is discarded.
        _currentTransition = customTransition ? customTransition : defaultTransition;

        isInUse = true;

        // Starts from the transition colour at zero alpha, so DOFade changes only alpha: white
        // becomes (1,1,1,0) and fades to (1,1,1,1).
        transitionImage.color = new Color(
            _currentTransition.transitionColor.r,
            _currentTransition.transitionColor.g,
            _currentTransition.transitionColor.b,
            0);

        switch (_currentTransition.transitionType)
        {
            case TransitionType.none:
                // Nothing is shown, but the custom transition is still used up once its locks are gone.
                yield return new WaitWhile(() => LockManager.CheckLock(LockManager.LockType.transition));
                break;
            case TransitionType.normal:
                yield return TransitionNormalCr();
                break;
            case TransitionType.intoDream:
                yield return TransitionIntoDreamCr();
                break;
            case TransitionType.outOfDream:
                yield return TransitionOutOfDreamCr();
                break;
            case TransitionType.inAndOutOfDream:
                yield return TransitionInAndOutOfDreamCr();
                break;
        }

        isInUse = false;
        customTransition = null;
    }

    IEnumerator TransitionNormalCr()
    {
        Audio.Events(_currentTransition.startEvents);
        // With useRealTime the tween ignores Time.timeScale, so fades still play when the game is
        // paused at scale 0.
        Tween tween = transitionImage.DOFade(1, _currentTransition.transitionTimeIn);
        if (_currentTransition.useRealTime)
        {
            tween.SetUpdate(true);
        }
        yield return tween.WaitForCompletion();

        isCompletelyOpaque = true;

        loadingImage.SetActive(_currentTransition.showLoadingIndicator);

        // Keeps the screen covered for as long as any transition lock remains, so location changes
        // happen out of sight.
        yield return new WaitWhile(() => LockManager.CheckLock(LockManager.LockType.transition));

        Audio.Events(_currentTransition.beforeNarrationEvents);
        if (_currentTransition.hasNarration) 
        {
            // The image is hidden so the narrator canvas shows alone; it is re-enabled at full
            // alpha afterwards.
            transitionImage.enabled = false;
            yield return Narrator.instance.NarrateNode(_currentTransition.narration);
            transitionImage.enabled = true;
        }
        Audio.Events(_currentTransition.afterNarrationEvents);
        isCompletelyOpaque = false;

        loadingImage.SetActive(false);

        // The optional curve replaces the default ease for the fade out only.
        tween = transitionImage.DOFade(0, _currentTransition.transitionTimeOut);
        if (_currentTransition.usesTransitionOutCurve)
        {
            tween.SetEase(_currentTransition.transitionOutCurve);
        }
        if (_currentTransition.useRealTime)
        {
            tween.SetUpdate(true);
        }
        yield return tween.WaitForCompletion();
        Audio.Events(_currentTransition.endEvents);
    }

    IEnumerator TransitionIntoDreamCr()
    {
        Audio.Events(_currentTransition.startEvents);
        Tween tween = transitionImage.DOFade(1, _currentTransition.transitionTimeIn);
        if (_currentTransition.useRealTime)
        {
            tween.SetUpdate(true);
        }
        yield return tween.WaitForCompletion();

        isCompletelyOpaque = true;

        yield return new WaitWhile(() => LockManager.CheckLock(LockManager.LockType.transition));

        Audio.Events(_currentTransition.beforeNarrationEvents);
        if (_currentTransition.hasNarration)
        {
            transitionImage.enabled = false;
            yield return Narrator.instance.NarrateNode(_currentTransition.narration);
            transitionImage.enabled = true;
        }
        Audio.Events(_currentTransition.afterNarrationEvents);

        // The dream effect replaces the colour cover. The image goes fully clear first, so the
        // scene is uncovered when the effect switches off, with no fade out.
        transitionImage.color = Color.clear;
        dreamTransitionObject.SetActive(true);
        yield return new WaitForSeconds(_currentTransition.transitionTimeOut);

        dreamTransitionObject.SetActive(false);
        isCompletelyOpaque = false;

        Audio.Events(_currentTransition.endEvents);
    }

    IEnumerator TransitionOutOfDreamCr()
    {
        Audio.Events(_currentTransition.startEvents);
        dreamTransitionObject.SetActive(true);
        yield return new WaitForSeconds(_currentTransition.transitionTimeIn);

        dreamTransitionObject.SetActive(false);
        // Jumps straight to the full colour, alpha included, instead of fading in.
        transitionImage.color = _currentTransition.transitionColor;

        isCompletelyOpaque = true;
        yield return new WaitWhile(() => LockManager.CheckLock(LockManager.LockType.transition));

        Audio.Events(_currentTransition.beforeNarrationEvents);
        if (_currentTransition.hasNarration)
        {
            transitionImage.enabled = false;
            yield return Narrator.instance.NarrateNode(_currentTransition.narration);
            transitionImage.enabled = true;
        }
        Audio.Events(_currentTransition.afterNarrationEvents);
        isCompletelyOpaque = false;

        Tween tween = transitionImage.DOFade(0, _currentTransition.transitionTimeOut);
        if (_currentTransition.usesTransitionOutCurve)
        {
            tween.SetEase(_currentTransition.transitionOutCurve);
        }
        if (_currentTransition.useRealTime)
        {
            tween.SetUpdate(true);
        }
        yield return tween.WaitForCompletion();
        Audio.Events(_currentTransition.endEvents);
    }

    IEnumerator TransitionInAndOutOfDreamCr()
    {

        Audio.Events(_currentTransition.startEvents);
        Tween tween = transitionImage.DOFade(1, _currentTransition.transitionTimeIn);
        if (_currentTransition.useRealTime)
        {
            tween.SetUpdate(true);
        }
        yield return tween.WaitForCompletion();

        isCompletelyOpaque = true;
        yield return new WaitWhile(() => LockManager.CheckLock(LockManager.LockType.transition));

        Audio.Events(_currentTransition.beforeNarrationEvents);
        // This mode has no narration. The before and after events bracket the dream effect, which
        // runs for transitionTimeMid; then the full colour returns and fades out.
        transitionImage.color = Color.clear;
        dreamTransitionObject.SetActive(true);
        yield return new WaitForSeconds(_currentTransition.transitionTimeMid);

        dreamTransitionObject.SetActive(false);
        transitionImage.color = _currentTransition.transitionColor;

        Audio.Events(_currentTransition.afterNarrationEvents);
        isCompletelyOpaque = false;
        tween = transitionImage.DOFade(0, _currentTransition.transitionTimeOut);
        if (_currentTransition.usesTransitionOutCurve)
        {
            tween.SetEase(_currentTransition.transitionOutCurve);
        }
        if (_currentTransition.useRealTime)
        {
            tween.SetUpdate(true);
        }
        yield return tween.WaitForCompletion();
        Audio.Events(_currentTransition.endEvents);
    }
}
