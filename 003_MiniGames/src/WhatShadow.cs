/*
 * In LateUpdate, places the shadow at target position plus a world-space offset; a ball-shaped
 * shadow stays unrotated, others copy the target's rotation.
 */
using UnityEngine;

public class WhatShadow : MonoBehaviour
{
    public bool ballShaped;
    public Transform target;
    public Vector3 offset;

    private void LateUpdate()
    {
        if (ballShaped)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
            transform.position = target.position + offset;
        }
        else
        {
            transform.rotation = target.rotation;
            transform.position = target.position + offset;
        }

    }
}
