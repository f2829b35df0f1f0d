/*
 * Swaps a character's clothing sprites between indoor and outdoor sets whenever its location
 * changes, with optional conditions that force either set.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class LocationDependentClothing : MonoBehaviour
{
    public Sprite[] indoorClothing;
    public Sprite[] outdoorClothing;

    public bool useIndoorOverride;
    [ShowIf("useIndoorOverride")]
    public Condition forceIndoorOnCondition;

    public bool useOutdoorOverride;
    [ShowIf("useOutdoorOverride")]
    public Condition forceOutdoorOnCondition;

    private SpriteRenderer _spriteRenderer;
    private CharacterTurnSprite _turnSprite;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _turnSprite = GetComponent<CharacterTurnSprite>();

        // When no first outdoor sprite is assigned there is nothing to swap, and the component
        // removes itself.
        if (outdoorClothing.Length > 0 && outdoorClothing[0])
        {
            GetComponentInParent<ObjectLocation>().OnLocationChange += HandleLocationChange;
        }
        else
        {
            Destroy(this);
        }
    }

    private void HandleLocationChange(string newLocation, bool isOutside)
    {
        if (useIndoorOverride && forceIndoorOnCondition.Check())
        {
            isOutside = false;
        }

        // The outdoor override is checked second, so it wins when both conditions pass.
        if (useOutdoorOverride && forceOutdoorOnCondition.Check())
        {
            isOutside = true;
        }
        // With a turn-sprite component the whole directional array is replaced; otherwise only the
        // first sprite of the set is shown.
        if (_turnSprite)
        {
            _turnSprite.sprites = isOutside ? outdoorClothing : indoorClothing;
        }
        else
        {
            _spriteRenderer.sprite = isOutside ? outdoorClothing[0] : indoorClothing[0];
        }
    }
}
