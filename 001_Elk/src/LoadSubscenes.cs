using System.Collections;
using UnityEngine;

/// <summary>
/// Loads and unloads, additively and one after the other, the scenes that belong with this
/// object's scene. They go through MySceneManager, so each subscene's own SceneObjects is loaded
/// (its objects activated and set up) or unloaded too, and a scene that is already loaded is not
/// loaded twice.
/// </summary>
public class LoadSubscenes : MonoBehaviour
{
    public string[] subscenes;

    public Coroutine Load()
    {
        return StartCoroutine(LoadCr());
    }

    public Coroutine Unload()
    {
        return StartCoroutine(UnloadCr());
    }

    IEnumerator LoadCr()
    {
        foreach (string sceneName in subscenes)
        {
            yield return MySceneManager.instance.LoadScene(sceneName, doTransition: false);
        }
    }

    IEnumerator UnloadCr()
    {
        // Unloaded in reverse order of loading.
        for (int i = subscenes.Length - 1; i >= 0; i--)
        {
            yield return MySceneManager.instance.UnloadScene(subscenes[i], doTransition: false);
        }
    }
}
