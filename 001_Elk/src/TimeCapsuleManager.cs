using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A time capsule is a stored arrangement of the objects flagged isAffectedByTimeCapsule (see
/// ObjectLocation.timeCapsuleAffected): for each such object, by GameObject name, the location
/// and position it has at a point of the story. Loading a capsule by its link puts the objects
/// there; objects the capsule does not name are left alone.
/// </summary>
public class TimeCapsuleManager : MonoBehaviour
{
    [Serializable]
    public class ObjectState
    {
        public string objectName;
        public string location;
        public Vector3 position;
    }

    [Serializable]
    public class TimeCapsule
    {
        public string link;
        public ObjectState[] objects;
    }

    public static TimeCapsuleManager instance;

    public TimeCapsule[] timeCapsules;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Without defer the capsule is applied before this returns, so code right after the call
    /// already sees it. With defer it is applied a frame later, once objects activated in the
    /// same frame (e.g. by an earlier dialogue command) have woken up; yield the returned
    /// coroutine to wait for it. An unknown link only logs a warning.
    /// </summary>
    public Coroutine Load(string link, bool defer)
    {
        return StartCoroutine(LoadCr(link, defer));
    }

    IEnumerator LoadCr(string link, bool defer)
    {
        // An empty link (an exploration scene without an initial capsule) loads nothing.
        if (string.IsNullOrEmpty(link)) yield break;

        TimeCapsule capsule = timeCapsules == null ? null : Array.Find(timeCapsules, c => c.link == link);
        if (capsule == null || capsule.objects == null)
        {
            Debug.LogWarning("No time capsule with link " + link);
            yield break;
        }

        if (defer)
            yield return null;

        // Copied, since setting a location can deactivate or destroy objects of the registry.
        foreach (ObjectLocation objectLocation in ObjectLocation.timeCapsuleAffected.ToArray())
        {
            if (!objectLocation) continue;

            ObjectState state = Array.Find(capsule.objects, s => s.objectName == objectLocation.gameObject.name);
            if (state == null) continue;

            objectLocation.transform.position = state.position;
            objectLocation.myLocation = state.location;
        }
    }
}
