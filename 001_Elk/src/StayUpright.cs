/*
 * Each frame turns the object so its up axis matches world up, cancelling any tilt from its
 * parents.
 */
using UnityEngine;

public class StayUpright : MonoBehaviour
{
    void Update()
    {
        transform.up = Vector2.up;
    }
}
