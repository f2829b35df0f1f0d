using UnityEngine;

/// <summary>
/// Marks the point of an object that characters look, point and shine at, and that dialogue
/// cameras frame. It sits on the object itself or on one of its children.
/// </summary>
public class LookAt : MonoBehaviour
{
    /// <summary>
    /// When set, an NPC interacting with this object looks at it without turning its body.
    /// </summary>
    public bool dontTurnTowards;

    /// <summary>
    /// Finds the active object with this name, as GameObject.Find does, and returns the transform
    /// of its LookAt, or null when there is no such object or it has no LookAt.
    /// </summary>
    public static Transform GetLookAtTransform(string objectName)
    {
        GameObject go = GameObject.Find(objectName);
        if (!go) return null;

        LookAt lookAt = go.GetComponentInChildren<LookAt>();
        return lookAt ? lookAt.transform : null;
    }
}
