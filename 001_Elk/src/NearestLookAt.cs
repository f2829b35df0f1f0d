using UnityEngine;

/// <summary>
/// Follows the LookAt nearest to the current player character (its own LookAts excluded), so the
/// player's eyes can look at this transform. distance and direction go from the player to it;
/// with no player or no other LookAt the distance is infinite.
/// </summary>
public class NearestLookAt : MonoBehaviour
{
    public static NearestLookAt instance;

    public float distance { get; private set; } = Mathf.Infinity;
    public Vector2 direction { get; private set; }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Runs after the characters have moved, so the values are read on the next frame.
    /// </summary>
    void LateUpdate()
    {
        distance = Mathf.Infinity;
        direction = Vector2.zero;

        NpcCharacter player = PlayerCharacterManager.instance ? PlayerCharacterManager.instance.currentPlayerCharacter : null;
        if (!player) return;

        Vector2 playerPosition = player.transform.position;
        LookAt nearest = null;
        foreach (LookAt lookAt in FindObjectsOfType<LookAt>())
        {
            if (lookAt.transform.IsChildOf(player.transform)) continue;

            float d = ((Vector2) lookAt.transform.position - playerPosition).magnitude;
            if (d < distance)
            {
                distance = d;
                nearest = lookAt;
            }
        }

        if (!nearest) return;

        transform.position = nearest.transform.position;
        direction = ((Vector2) nearest.transform.position - playerPosition).normalized;
    }
}
