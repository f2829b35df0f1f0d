using UnityEngine;

/// <summary>
/// Snaps to the named object once at Start, also in edit mode; it does not keep following.
/// </summary>
[ExecuteInEditMode]
public class FollowGameObjectByName : MonoBehaviour
{
    public string followThisObject;

    private void Start()
    {
        GameObject gameObject = GameObject.Find(followThisObject);
        if (gameObject)
        {
            transform.position = gameObject.transform.position;
        }
    }
}
