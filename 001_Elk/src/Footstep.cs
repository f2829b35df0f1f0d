/*
 * A single footprint that picks one sprite from its set at random when it starts. Random.Range
 * with ints excludes the upper bound, so any index from 0 to Length - 1 can be chosen.
 */
using UnityEngine;

public class Footstep : MonoBehaviour
{
    public FootstepSprites footstepSprites;

    SpriteRenderer _spriteRenderer;
    SpriteOrderInZ _spriteOrderInZ;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _spriteOrderInZ = GetComponent<SpriteOrderInZ>();
    }
    
    void Start()
    {
        _spriteRenderer.sprite = footstepSprites.footstepSprites[Random.Range(0, footstepSprites.footstepSprites.Length)];
    }
}
