/*
 * Adds no behaviour, because its Awake method is empty.
 */
using UnityEngine;

public class UnitySetup : MonoBehaviour
{
    void Awake()
    {

    }
}
