/*
 * Each shard shows a random sprite from sprites and destroys itself after surviveTime seconds;
 * sprites must not be empty.
 */
using UnityEngine;

public class SmashBottleShard : MonoBehaviour
{
    public Sprite[] sprites;
    public float surviveTime = 0.7f;

    private SpriteRenderer _spriteRenderer;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];

        Destroy(gameObject, surviveTime);
    }
}
