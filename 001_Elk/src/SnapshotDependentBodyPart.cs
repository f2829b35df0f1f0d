/*
 * Swaps a body part's sprites when the snapshot changes, picking the first sprite set whose
 * condition passes or else the defaults. With a CharacterTurnSprite it hands over the whole array;
 * otherwise only element 0 goes to the SpriteRenderer.
 */
using UnityEngine;

public class SnapshotDependentBodyPart : MonoBehaviour
{
    public Sprite[] defaultSprites = new Sprite[4];
    public BodyPartSpriteSet[] spriteSets;
    SpriteRenderer _spriteRenderer;
    CharacterTurnSprite _turnSprite;
    bool _inUse;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _turnSprite = GetComponent<CharacterTurnSprite>();
        // Needs at least one sprite set and an assigned first default sprite. Otherwise Start
        // destroys this component, and OnDestroy skips the unsubscribe it never made.
        _inUse = spriteSets.Length > 0 && defaultSprites.Length > 0 && defaultSprites[0];
    }

    private void Start()
    {
        if (_inUse)
            SnapshotManager.OnChangeSnapshotLate += HandleChangeSnapshot;
        else
            Destroy(this);
    }

    private void OnDestroy()
	{
        if (_inUse)
            SnapshotManager.OnChangeSnapshotLate -= HandleChangeSnapshot;
    }

    void HandleChangeSnapshot(Snapshot newSnapshot)
    {
        // Array order is priority: the first passing condition wins, and later sets are not
        // checked.
        for (var i = 0; i < spriteSets.Length; i++)
        {
            var spriteSet = spriteSets[i];
            var condition = spriteSet.condition;
            if (condition.Check())
            {
                if (_turnSprite)
                    _turnSprite.sprites = spriteSet.sprites;
                else
                    _spriteRenderer.sprite = spriteSet.sprites[0];
                return;
            }
        }
        if (_turnSprite)
            _turnSprite.sprites = defaultSprites;
        else
            _spriteRenderer.sprite = defaultSprites[0];
    }
}
