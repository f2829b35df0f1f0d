/*
 * Loads and unloads Unity scenes additively, then runs each scene's root SceneObjects Load or
 * Unload. When a transition is wanted, it wraps the work in LockManager locks and waits on
 * TransitionCanvas opacity. Public methods start coroutines on this component and return the
 * Coroutine so callers can yield on it. Boot-up makes sure ExplorationBase is present, prepares
 * objects in the scenes already open, loads saved variables and the current snapshot, and only
 * then raises OnInitialLoadComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MySceneManager : MonoBehaviour
{
    private static readonly bool DEBUG = true;
    public static MySceneManager instance;

    public bool isInitialized { get; private set; }

    public static Action OnInitialLoadComplete;

    /// <summary>
    /// Names of scenes whose unload is in progress, used to ignore repeated unload requests for the
    /// same scene.
    /// </summary>
    private List<string> _scenesBeingUnloaded = new List<string>();

    private void Awake()
    {
        instance = this;
    }

    public Coroutine StartUpMainMenu()
    {
        return StartCoroutine(StartUpMainMenuCr());
    }


    IEnumerator StartUpMainMenuCr()
    {
        isInitialized = false;
        yield return LoadScene("Main Menu", doTransition: false);
    }

    public Coroutine StartUpGame()
    {
        return StartCoroutine(StartUpGameCr());
    }

    IEnumerator StartUpGameCr()
    {
        isInitialized = false;

        if (DEBUG)
            Debug.Log("Booting up.");

        // The transition style is copied from the current snapshot before any scene work starts.
        TransitionCanvas.instance.customTransition = SnapshotManager.instance.currentSnapshot.customTransition;

        var key = "startLock";
        // Held for the whole boot and released only after the snapshot has loaded.
        LockManager.SetLock(key, LockManager.LockType.DontRequestFPC);

        // Check for build parameter
        if (EasyBuild.CustomBuildParameters.GetCurrent<ElkBuildParameter>().resetVolumesOnBootUp)
        {
            SettingsManager.instance.ResetSettings();
        }

        // Need to load the base
        if (SceneManager.GetSceneByName("ExplorationBase").isLoaded)
        {
            // ExplorationBase objects are prepared before those of any other open scene; the
            // others follow in scene index order.
            yield return LoadObjectsCr("ExplorationBase");
            // Load up the currently loaded mods
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.name != "ExplorationBase")
                    yield return LoadObjectsCr(scene.name);
            }
        }
        // Nothing is loaded, only load the base
        else
        {
            // LoadSceneCr also prepares the scene's objects, so no separate LoadObjectsCr call is
            // needed here.
            yield return LoadSceneCr("ExplorationBase", doTransition: false);
        }

        yield return null;

        // Load variables
        VariableStorageElk.instance.LoadProgress();

        // Load
        yield return SnapshotManager.instance.LoadCurrentSnapshot();

        // Listeners run before isInitialized becomes true, so they still read false.
        OnInitialLoadComplete?.Invoke();
        isInitialized = true;

        LockManager.Unlock(key);
    }

    public Coroutine UnloadThenLoad(string sceneUnload, string sceneLoad)
    {
        return StartCoroutine(UnloadThenLoadCr(sceneUnload, sceneLoad));
    }

    IEnumerator UnloadThenLoadCr(string sceneUnload, string sceneLoad)
    {
        var key = "lock for change scene from " + sceneUnload + " to " + sceneLoad;
        // One lock spans both the unload and the load, so neither inner call uses a transition of
        // its own.
        LockManager.SetLock(key, LockManager.LockType.Cinematic);
        // Wait for transition
        yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyOpaque);

        yield return UnloadSceneCr(sceneUnload, doTransition: false);
        yield return LoadSceneCr(sceneLoad, doTransition: false);

        LockManager.Unlock(key);

        yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyTransparent);
    }

    [Yarn.Unity.YarnCommand("LoadScene")]
    public Coroutine LoadScene(string sceneName)
    {
        // The Yarn command form always transitions.
        return LoadScene(sceneName, doTransition: true);
    }

    public Coroutine LoadScene(string sceneName, bool doTransition)
    {
        return StartCoroutine(LoadSceneCr(sceneName, doTransition));
    }

    IEnumerator LoadSceneCr(string sceneName, bool doTransition = true)
    {
        // Don't double load a scene 
        if (SceneManager.GetSceneByName(sceneName).isLoaded)
        {
            // An already loaded scene only reruns object loading, which SceneObjects itself skips
            // once its Load has finished.
            Debug.Log("Skipping scene loading of " + sceneName);
            yield return LoadObjectsCr(sceneName);

            yield break;
        }

        Debug.Log("Loading scene " + sceneName);

        var key = "lock for loading " + sceneName;

        // Without a transition, no lock is taken and the fade state is not awaited.
        if (doTransition)
        {
            LockManager.SetLock(key, LockManager.LockType.Cinematic);
            // Wait for transition
            yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyOpaque);
        }
        // Additive mode keeps the scenes already open, including the one holding this manager.
        yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        yield return LoadObjectsCr(sceneName);

        if (doTransition)
        {
            LockManager.Unlock(key);
            yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyTransparent);
        }
    }

    public Coroutine LoadObjects(string sceneName)
    {
        return StartCoroutine(LoadObjectsCr(sceneName));
    }

    IEnumerator LoadObjectsCr(string sceneName)
    {
        Debug.Log("Loading objects in " + sceneName);
        // Waits one frame before reading the root objects; each root SceneObjects is then loaded
        // and awaited in turn.
        yield return null;
        var scene = SceneManager.GetSceneByName(sceneName);
        foreach (var g in scene.GetRootGameObjects())
        {
            var sceneObjectsComponent = g.GetComponent<SceneObjects>();
            if (sceneObjectsComponent)
                yield return sceneObjectsComponent.Load();
        }
    }

    [Yarn.Unity.YarnCommand("UnloadScene")]
    public Coroutine UnloadScene(string sceneName, bool doTransition = true)
    {
        return StartCoroutine(UnloadSceneCr(sceneName, doTransition));
    }

    public IEnumerator UnloadSceneCr(string sceneName, bool doTransition = true)
    {
        // Prevent double unloading
        if (!CheckSceneLoaded(sceneName))
            yield break;

        // A second request for a scene already being unloaded returns at once, while the first
        // keeps running.
        if (_scenesBeingUnloaded.IndexOf(sceneName) >= 0)
            yield break;

        _scenesBeingUnloaded.Add(sceneName);

        var key = "lock for unloading " + sceneName;

        if (doTransition)
        {
            LockManager.SetLock(key, LockManager.LockType.Cinematic);
            // Wait for transition
            yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyOpaque);
        }

        // SceneObjects Unload runs while the scene still exists, before the scene itself is
        // unloaded.
        yield return UnloadObjectsCr(sceneName);
        Debug.Log("Unloading scene " + sceneName);
        yield return SceneManager.UnloadSceneAsync(sceneName);

        if (doTransition)
        {
            LockManager.Unlock(key);
            yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyTransparent);
        }

        _scenesBeingUnloaded.Remove(sceneName);
    }

    public Coroutine UnloadObjects(string sceneName)
    {
        return StartCoroutine(UnloadObjectsCr(sceneName));
    }

    IEnumerator UnloadObjectsCr(string sceneName)
    {
        Debug.Log("Unloading objects in " + sceneName);
        yield return null;
        var scene = SceneManager.GetSceneByName(sceneName);
        foreach (var g in scene.GetRootGameObjects())
        {
            var sceneObjectsComponent = g.GetComponent<SceneObjects>();
            if (sceneObjectsComponent)
                yield return sceneObjectsComponent.Unload();
        }
    }

    /// <summary>
    /// Counts any scene that GetSceneByName returns as valid, which is a looser test than the
    /// isLoaded check LoadSceneCr uses.
    /// </summary>
    public bool CheckSceneLoaded(string sceneName)
    {
        Scene scene = SceneManager.GetSceneByName(sceneName);
        if (scene.IsValid())
        {
            return true;
        }

        return false;
    }

    public Coroutine UnloadAllOfThem()
    {
        return StartCoroutine(UnloadAllOfThemCr());
    }

    IEnumerator UnloadAllOfThemCr()
    {
        List<AsyncOperation> ops = new List<AsyncOperation>();
        // Skips this manager's own scene, PreScene and Persistence; all unloads are started before
        // any is awaited, so they run together.
        for (var i = SceneManager.sceneCount - 1; i >= 0; i--)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (scene != gameObject.scene && scene.name != "PreScene" && scene.name != "Persistence")
                ops.Add(SceneManager.UnloadSceneAsync(scene));
        }

        foreach (var op in ops)
        {
            yield return op;
        }
    }
}
