/*
 * Each late frame, picks this part's sprite, sideways offset and mirroring from the parent
 * Character's facing. The turn index chooses the slot in sprites, or in spritesLeft when facing
 * left with left sprites enabled. When xOffsets has four or more entries it moves the part
 * sideways, and flipX mirrors the views so one set can serve both sides.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class CharacterTurnSprite : MonoBehaviour
{
    public Sprite[] sprites;

    public bool usedDifferentSpritesForLeft = false;
    [ShowIf("usedDifferentSpritesForLeft", true)]
    public Sprite[] spritesLeft;

    /// <summary>
    /// Uses the same turn index as sprites; with fewer than four entries, no offset is applied.
    /// </summary>
    public float[] xOffsets;
    public bool multiplyxOffsetsByDirection = false;

    public bool noFlipping = false;
    public bool doFlipInDirection0And3 = false;

    [Header("References")]
    public SpriteRenderer spriteRenderer;

    Character _character;

    void Awake()
    {
        _character = GetComponentInParent<Character>();
    }

    void LateUpdate()
    {
        Vector2 direction = _character.direction;
        int index = _character.intDirection;

        if (direction.x > 0 || !usedDifferentSpritesForLeft)
        {
            spriteRenderer.sprite = sprites[index];
        }
        else
        {
            spriteRenderer.sprite = spritesLeft[index];
        }

        if (xOffsets.Length >= 4)
        {
            // Multiplies by the raw x component, not its sign. With xOffsets[1] = 0.1, direction.x
            // = -1 gives -0.1, but direction.x = 0.5 gives 0.05.
            float xDirection = multiplyxOffsetsByDirection ? direction.x : 1;
            transform.localPosition = new Vector3(xOffsets[index] * xDirection, transform.localPosition.y, transform.localPosition.z);
        }

        if (noFlipping)
        {
            return;
        }

        // Turn indices 0 and 3 stay unmirrored unless doFlipInDirection0And3 is set; every other
        // index mirrors when facing left.
        if (index == 0 || index == 3)
        {
            if (doFlipInDirection0And3)
            {
                spriteRenderer.flipX = direction.x < 0;
            }
            else
            {
                spriteRenderer.flipX = false;
            }
        }
        else
        {
            spriteRenderer.flipX = direction.x < 0;
        }
    }
}
