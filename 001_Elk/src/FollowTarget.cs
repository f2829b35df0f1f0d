using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    public Transform followTarget;
    public Vector2 offset;

    void LateUpdate()
    {
        // The offset's z is zero, so the target's z is copied as well.
        transform.position = followTarget.position + (Vector3)offset;
    }
}
