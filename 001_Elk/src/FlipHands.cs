/*
 * Each LateUpdate, flips the hand sprite horizontally from one of two inspector tables, chosen by
 * the parent Character's horizontal facing and indexed by its intDirection.
 */
using UnityEngine;

public class FlipHands : MonoBehaviour
{
    public bool[] flipXPositive; //0:down, 1:left, 2:right, 3 up
    public bool[] flipXNegative; //0:down, 1:left, 2:right, 3 up
    public SpriteRenderer spriteRenderer;
    private Character _character;

    private void Awake()
    {
        _character = GetComponentInParent<Character>();
    }
    
    void LateUpdate()
    {
        // An x of exactly zero falls to the negative table.
        if (_character.direction.x > 0)
        {
            spriteRenderer.flipX = flipXPositive[_character.intDirection];
        }
        else
        {
            spriteRenderer.flipX = flipXNegative[_character.intDirection];
        }
    }
}
