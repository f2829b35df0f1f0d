/*
 * Moves this object once, at Start, to the position of the object with the given name, also in
 * edit mode; if none is found, nothing moves.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowGameObjectByName : MonoBehaviour
{
    public string followThisObject;

    private void Start()
    {
        GameObject go = GameObject.Find(followThisObject);
        if (go)
        {
            transform.position = go.transform.position;
        }
    }
}
