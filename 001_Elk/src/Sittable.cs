/*
 * Holds one TurnDirection, sitDirection, which is set per object in the inspector.
 */
using UnityEngine;

public class Sittable : MonoBehaviour
{
    public TurnDirection sitDirection;
}
