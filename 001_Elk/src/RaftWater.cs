/*
 * Bobs an object around its starting local position with independent sine waves on x and y. Each
 * wave gets a random phase at Awake, so separate instances move out of step.
 */
using System;
using UnityEngine;

public class RaftWater : MonoBehaviour
{
    public float xAmplitude;
    public float yAmplitude;
    public float xFrequency;
    public float yFrequency;

    private float _xPhase;
    private float _yPhase;

    private Vector2 _startLocalPosition;
    
    private void Awake()
    {
        _xPhase = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
        _yPhase = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
        _startLocalPosition = transform.localPosition;
    }

    private void Update()
    {
        // Example: xFrequency 2 and xAmplitude 0.1 swing x by ±0.1 every π seconds. Assigning a
        // Vector2 resets local z to 0 every frame.
        transform.localPosition = _startLocalPosition + new Vector2(xAmplitude * Mathf.Sin(xFrequency * Time.time + _xPhase), yAmplitude * Mathf.Sin(yFrequency * Time.time + _yPhase));
    }
}
