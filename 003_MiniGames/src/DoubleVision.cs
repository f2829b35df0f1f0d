/*
 * Jitters the local position each frame with Perlin noise scaled by amount and a sine LFO, and
 * turns the displacement into a 0–1 value; with sendRtpc set, it adds another DoubleVision's value
 * and sends the sum to audio.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class DoubleVision : MonoBehaviour
{
    public float amount;
    public float frequency;
    public float lfoFrequency;
    public bool sendRtpc;
    public DoubleVision getRtpcFrom;

    public float rtpc { get; private set; }

    private void Update()
    {
        Vector2 offset = new Vector2(Mathf.PerlinNoise(0, Time.time * frequency) - 0.5f,
                                     Mathf.PerlinNoise(Time.time * frequency, 0) - 0.5f) * 2f * amount * Mathf.Sin(Time.time * lfoFrequency);
        transform.localPosition = offset;
        rtpc = (Mathf.Abs(offset.x) / amount + Mathf.Abs(offset.y) / amount) / 2;

        if (sendRtpc)
        {
            rtpc += getRtpcFrom.rtpc;
            Audio.Rtpc("rtpc_1st_dream_walls", rtpc);
        }
    }
}
