/*
 * Spins about z at degreesPerSecond independent of frame rate; the default −90 turns clockwise.
 */
using UnityEngine;

public class SquirrelWheelTarget : MonoBehaviour
{
    public float degreesPerSecond = -90;

    private void Update()
    {
        transform.Rotate(new Vector3(0f, 0f, degreesPerSecond) * Time.deltaTime);
    }
}
