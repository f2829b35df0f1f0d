/*
 * Boots the game by running startup steps in a fixed order, with a frame yield between most of
 * them. The order is: load player prefs, then Rewired input data, then stats, then splash screens,
 * then the Persistence scene, then StartManager.BootUp. The pre-scene canvas is destroyed only
 * after all of these finish.
 */
using Rewired.Data;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadTheRestOfTheGame : MonoBehaviour
{
    public Canvas preSceneCanvas;
    public GameObject loadingImage;

    public PlayerPrefsManager playerPrefsManager;
    public StatsManager statsManager;
    public SplashScreenManager splashScreenManager;

    public UserDataStore_MyPlayerPrefs rewiredDataStore;

    IEnumerator Start()
    {
        preSceneCanvas.gameObject.SetActive(true);

        yield return null;
        
        bool canContinue = false;
        bool debugSaveSystem = EasyBuild.CustomBuildParameters.GetCurrent<ElkBuildParameter>().debugSaveSystem;
        // The success and failure callbacks both release the wait, so boot continues even when
        // loading reports an error; the error string is discarded.
        playerPrefsManager.InitializeAndLoad(() =>
        {
            canContinue = true;
        }, (string _) =>
        {
            canContinue = true;
        }, debugSaveSystem);
        
        yield return new WaitUntil(() => canContinue);
        rewiredDataStore.Load();

        yield return null;

        yield return statsManager.Initialize();
        
        yield return null;

        // Splash screens play only when this is the only loaded scene.
        if (SceneManager.sceneCount == 1)
        {
            yield return splashScreenManager.Run();
        }
        
        loadingImage.SetActive(true);

        yield return null;
        // Loads Persistence additively only if it is not already loaded, so it is never loaded a
        // second time.
        if (!SceneManager.GetSceneByName("Persistence").IsValid())
        {
            yield return SceneManager.LoadSceneAsync("Persistence", LoadSceneMode.Additive);
        }
        
        yield return null;
        
        yield return StartManager.instance.BootUp();

        Destroy(preSceneCanvas.gameObject);
    }
}
