/*
 * Moves its object upward by a random step every updateTime seconds and wraps the height with
 * loopLength, so the motion keeps cycling.
 */
using UnityEngine;

public class DreamTransition : MonoBehaviour
{
    public float minDist = 4f;
    public float maxDist = 10f;
    public float loopLength = 16.5f;
    public float zOffset;
    public float updateTime = .2f;
    float _lastUpdate;
    void Update()
    {
        if(Time.time - _lastUpdate > updateTime)
        {
            transform.localPosition += Vector3.up * Random.Range(minDist, maxDist);
            // Example: y of 14 plus a step of 5 gives 19, and 19 % 16.5 wraps to 2.5.
            transform.localPosition = new Vector3(0, transform.localPosition.y % loopLength, zOffset);
            _lastUpdate = Time.time;
        }
    }
}
