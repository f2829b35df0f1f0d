/*
 * Prepares a scene for play in a fixed frame-by-frame order. It activates direct children, loads
 * the time capsule for exploration scenes, has this scene's SnapshotDependent objects check their
 * snapshot, initializes its uninitialized ObjectLocations, then loads subscenes. _isLoaded makes a
 * repeat Load return at once until Unload clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Every scene should have one of these that loads it 
/// </summary>
public class SceneObjects : MonoBehaviour
{
    public LoadSubscenes loadSubscenes;
    public bool isExplorationScene;

    [Sirenix.OdinInspector.ShowIf("isExplorationScene")]
    public string initTimeCapsuleLink;

    bool _isLoaded;

    /// <summary>
    /// Puts the scene in a ready to play state
    /// </summary>
    public Coroutine Load()
    {
        return StartCoroutine(LoadCr());
    }

    protected virtual IEnumerator LoadCr()
    {
        if (_isLoaded)
            yield break;

        // Only direct children are activated; deeper objects keep their own active state.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }

        yield return null;

        if (isExplorationScene)
            TimeCapsuleManager.instance.Load(initTimeCapsuleLink, defer: false);

        yield return null;

        // FindObjectsOfTypeAll also returns inactive objects and assets, so the scene-name match
        // keeps only this scene's objects.
        var snapshotDependent = Resources.FindObjectsOfTypeAll<SnapshotDependent>();
        foreach (var s in snapshotDependent)
        {
            if (s.gameObject.scene.name == gameObject.scene.name)
                s.CheckSnapshotAndSet();
        }

        var objectLocations = Resources.FindObjectsOfTypeAll<ObjectLocation>();
        foreach (var o in objectLocations)
        {
            if (o.gameObject.scene.name == gameObject.scene.name && !o.hasBeenInitialized)
                o.Initialize();
        }
        
        yield return null;

        if (loadSubscenes)
            yield return loadSubscenes.Load();

        yield return null;

        _isLoaded = true;
    }

    public Coroutine Unload()
    {
        return StartCoroutine(UnloadCr());
    }

    /// <summary>
    /// Unload handles only subscenes and clears the flag, leaving the children active.
    /// </summary>
    protected virtual IEnumerator UnloadCr()
    {
        if (loadSubscenes)
            yield return loadSubscenes.Unload();

        yield return null;

        _isLoaded = false;
    }
}
