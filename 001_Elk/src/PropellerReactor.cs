/*
 * Spins a propeller by cycling sprite frames, with each frame's advance read from a curve until
 * its last key's time.
 */
using System.Collections;
using UnityEngine;

public class PropellerReactor : Reactor
{
    public AnimationCurve speed;
    public Sprite[] sprites;
    SpriteRenderer _spriteRenderer;
    float _index;

    public override Coroutine React(string signal)
    {
        // The coroutine is returned so a caller can wait for the spin to end.
        return StartCoroutine(ReactCr());
    }

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    IEnumerator ReactCr()
    {
        for (float t = 0; t <= speed[speed.length - 1].time; t += Time.deltaTime)
        {
            _index += speed.Evaluate(t);
            // Index accumulates across reactions and wraps; 7.6 with 4 sprites shows sprite 3.
            _spriteRenderer.sprite = sprites[(int) _index % sprites.Length];
            yield return null;
        }
    }
}
