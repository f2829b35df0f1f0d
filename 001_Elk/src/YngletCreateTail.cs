/*
 * Picks a random sprite from possibleSprites for this renderer at Awake; every entry can be
 * chosen, and an empty array throws on the index.
 */
using System;
using UnityEngine;


public class YngletCreateTail : MonoBehaviour
{
    public Sprite[] possibleSprites;

    private SpriteRenderer _spriteRenderer;
    
    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _spriteRenderer.sprite = possibleSprites[UnityEngine.Random.Range(0, possibleSprites.Length)];
    }
}
