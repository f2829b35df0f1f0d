using UnityEngine;

/// <summary>
/// A class representing a teleportation target. References the targets
/// start and end scenes and locations, and specifies a position to start from
/// </summary>
[CreateAssetMenu(fileName = "TeleportationTarget", menuName = "ScriptableObjects/Teleportation Target")]
public class TeleportationTarget : ScriptableObject
{
    public string intoScene;
    public string intoLocation;
    public Vector2 intoPosition;

    public string outOfScene;

    /// <summary>
    /// Key into TeleportationTargetBehaviour.targets; the matching behaviour's transform sets where
    /// the player lands.
    /// </summary>
    public string teleportationTargetBehaviourName;
}
