/*
 * Every emoteCooldown seconds, Update starts a coroutine that shows a random emote sprite, then
 * restores the idle sprite after emoteDuration.
 */
using System.Collections;
using UnityEngine;

public class Rabbit : MonoBehaviour
{
    public Sprite idleSprite;
    public Sprite[] emoteSprites;
    public float emoteDuration;
    public float emoteCooldown;

    private SpriteRenderer _spriteRenderer;
    private float _lastEmoteTime;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        // _lastEmoteTime starts at zero, so the first emote fires once Time.time passes
        // emoteCooldown.
        if (Time.time - _lastEmoteTime > emoteCooldown)
        {
            StartCoroutine(DoEmoteCr());
            _lastEmoteTime = Time.time;
        }
    }

    private IEnumerator DoEmoteCr()
    {
        // The integer Random.Range excludes its maximum, so every index is reachable.
        _spriteRenderer.sprite = emoteSprites[Random.Range(0, emoteSprites.Length)];
        yield return new WaitForSeconds(emoteDuration);
        _spriteRenderer.sprite = idleSprite;
    }
}
