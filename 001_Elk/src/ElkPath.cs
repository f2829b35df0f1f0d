using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named walking path for NpcCharacter.FollowPath, registered by its GameObject name while
/// enabled. The points are world positions; when none are set, they are taken from the child
/// transforms in order.
/// </summary>
public class ElkPath : MonoBehaviour
{
    public static Dictionary<string, ElkPath> paths = new Dictionary<string, ElkPath>();

    public Vector3[] points;

    void Awake()
    {
        if (points == null || points.Length == 0)
        {
            points = new Vector3[transform.childCount];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = transform.GetChild(i).position;
            }
        }
    }

    void OnEnable()
    {
        // A second path with the same name replaces the first one.
        paths[gameObject.name] = this;
    }

    void OnDisable()
    {
        // Only this path's own entry is removed, so a newer path with the same name stays.
        if (paths.TryGetValue(gameObject.name, out ElkPath path) && path == this)
        {
            paths.Remove(gameObject.name);
        }
    }
}
