/*
 * From Start until disabled, holds an All lock keyed by this component, and unloads the Pinball
 * scene on any button press by the first player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;

public class Pinball : MonoBehaviour
{
    void Start()
    {
        LockManager.SetLock(this, LockManager.LockType.All);
    }

    void OnDisable()
    {
        LockManager.Unlock(this);
    }

    void Update()
    {
        if (ReInput.players.GetPlayer(0).GetAnyButtonDown())
            SceneManager.UnloadSceneAsync("Pinball");
    }
}
