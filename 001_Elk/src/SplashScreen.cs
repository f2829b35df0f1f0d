/*
 * Plays one splash screen. It starts the optional VideoPlayer, drives the CanvasGroup alpha along
 * alphaCurve up to the curve's last key time, then hides and deactivates itself. Run returns the
 * coroutine so that a caller can yield until the splash finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

[RequireComponent(typeof(CanvasGroup))]
public class SplashScreen : MonoBehaviour
{
    public SplashScreenType splashType;
    
    public AnimationCurve alphaCurve;

    VideoPlayer _videoPlayer;
    CanvasGroup _canvasGroup;

    private void Awake()
    {
        _videoPlayer = GetComponent<VideoPlayer>();
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.alpha = 0;
    }

    public Coroutine Run()
    {
        return StartCoroutine(RunCr());
    }

    IEnumerator RunCr()
    {
        if (_videoPlayer)
        {
            _videoPlayer.Play();
        }

        // Time builds up from deltaTime, so a curve ending at 3 plays for about 3 seconds. Alpha
        // is then forced to 0 because the loop can stop just short of the final key.
        for (float t = 0; t < alphaCurve[alphaCurve.length - 1].time; t += Time.deltaTime)
        {
            _canvasGroup.alpha = alphaCurve.Evaluate(t);
            yield return null;
        }
        
        _canvasGroup.alpha = 0;
        
        gameObject.SetActive(false);
    }
    
    public enum SplashScreenType
    {
        video,
        image,
    }
}
