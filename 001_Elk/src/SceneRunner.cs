/*
 * Base for scripted scenes that holds a DontRequestFPC lock while enabled. EndScene, reached
 * normally or via the debug skip, raises OnSceneEnd and then advances the snapshot.
 */
using UnityEngine;

public class SceneRunner : MonoBehaviour
{
    public System.Action OnSceneEnd;

    protected virtual void OnEnable()
    {
        LockManager.SetLock(this, LockManager.LockType.DontRequestFPC);
    }

    protected virtual void OnDisable()
    {
        LockManager.Unlock(this);
    }

    protected virtual void Update()
    {
        if (DebugControls.GetSkipScene())
        {
            StopAllCoroutines();
            EndScene();
        }
    }

    protected virtual void EndScene()
    {
        OnSceneEnd?.Invoke();
        SnapshotManager.instance.NextSnapshot();
    }
}
