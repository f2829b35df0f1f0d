/*
 * Teleports the player behind a fade. Under a PlayerMovement lock it waits for an opaque screen,
 * swaps scenes and location as the target asks, and moves the player to the named target marker.
 * It then lets the camera settle, unlocks, and waits for the fade to clear.
 */
using System.Collections;
using UnityEngine;

public class TeleportationManager : MonoBehaviour
{
    public static TeleportationManager instance;

    void OnEnable()
    {
        instance = this; 
    }

    void OnDisable()
    {
        instance = null;
    }

    public void TeleportTo(TeleportationTarget target)
    {
        StartCoroutine(TeleportCr(target));
    }

    IEnumerator TeleportCr(TeleportationTarget target)
    {
        string key = "teleport";
        LockManager.SetLock(key, LockManager.LockType.PlayerMovement);
        yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyOpaque);

        // An empty string skips a step; the inner calls pass doTransition false because this
        // coroutine already handles the fade.
        if (target.outOfScene != "")
            yield return MySceneManager.instance.UnloadScene(target.outOfScene, doTransition: false);
        if (target.intoScene != "")
        {
            if (!MySceneManager.instance.CheckSceneLoaded(target.intoScene))
                yield return MySceneManager.instance.LoadScene(target.intoScene, doTransition: false);
        }
        if (target.intoLocation != "")
            yield return LocationManager.instance.SetLocation(target.intoLocation, doTransition: false);

        yield return null;
        // The position comes from the TeleportationTargetBehaviour registered under the target's
        // behaviour name.
        PlayerCharacterManager.instance.currentPlayerCharacter.transform.position = TeleportationTargetBehaviour.GetTeleportTargetPosition(target);
        // Reset velocity (mostly for jellyfish)
        var cam = CameraManager.instance.currentVirtual;
        cam.enabled = false;
        yield return null;
        cam.enabled = true;

        yield return new WaitWhile(() => CameraManager.instance.inMotion);

        LockManager.Unlock(key);

        yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyTransparent);
    }
}
