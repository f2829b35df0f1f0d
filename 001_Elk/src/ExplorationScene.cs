using UnityEngine;

/// <summary>
/// Marks the root of the exploration scene. Objects spawned during play (snow prints, puke piles)
/// are parented to it, so they belong to that scene and go away with it.
/// </summary>
public class ExplorationScene : MonoBehaviour
{
    public static ExplorationScene instance;

    void Awake()
    {
        instance = this;
    }
}
