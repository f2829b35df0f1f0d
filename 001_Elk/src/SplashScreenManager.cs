/*
 * Waits waitBeforeFirstSplash seconds, then runs each splash screen in array order, starting the
 * next only after the previous one finishes.
 */
using System.Collections;
using UnityEngine;

public class SplashScreenManager : MonoBehaviour
{
    public float waitBeforeFirstSplash;
    
    public SplashScreen[] splashScreens;

    public Coroutine Run()
    {
        return StartCoroutine(RunCr());
    }
    
    IEnumerator RunCr()
    {
        yield return new WaitForSeconds(waitBeforeFirstSplash);
        
        foreach (SplashScreen screen in splashScreens)
        {
            yield return screen.Run();
        }
    }
}
