using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class sets a dictonary. This class takes in a teleportation target and
/// sets the player's transform position to the one specified by any relevant
/// teleportationTargetBehaviour
/// </summary>
public class TeleportationTargetBehaviour : MonoBehaviour
{
    public string teleportationTargetName;

    /// <summary>
    /// Static registry keyed by name. A duplicate name throws in Start, and
    /// GetTeleportTargetPosition throws for a name that is not registered.
    /// </summary>
    public static Dictionary<string, TeleportationTargetBehaviour> targets = new Dictionary<string, TeleportationTargetBehaviour>();

    void Start()
    {
        targets.Add(teleportationTargetName, this);
    }

    void OnDestroy()
    {
        targets.Remove(teleportationTargetName);
    }

    public static Vector2 GetTeleportTargetPosition(TeleportationTarget target)
    {
        return targets[target.teleportationTargetBehaviourName].transform.position;
    }

    
}
