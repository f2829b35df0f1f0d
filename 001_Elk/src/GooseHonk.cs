/*
 * Plays a honk: it posts a Wwise event and puts the honk sprite in turn slot 1 of the
 * CharacterTurnSprite for 0.3 seconds, then restores the idle sprite. _mouthIsOpen blocks
 * overlapping honks and stays set for another 0.05 seconds. Only slot 1 changes, so the honk
 * sprite shows only while the character's turn index is 1.
 */
using System.Collections;
using UnityEngine;

public class GooseHonk : MonoBehaviour
{
    public Sprite honkSprite;
    public Sprite idleSprite;

    NpcCharacter _character;
    CharacterTurnSprite _turnSprite;

    [SerializeField] AK.Wwise.Event _honkEvent;

    bool _mouthIsOpen;

    void Awake()
    {
        _character = GetComponentInParent<NpcCharacter>();
        _turnSprite = GetComponent<CharacterTurnSprite>();
    }

    public void Honk()
    {
        if (!_mouthIsOpen)
        {
            StartCoroutine(HonkCr());
        }
    }

    IEnumerator HonkCr()
    {
        _mouthIsOpen = true;

        _turnSprite.sprites[1] = honkSprite;

        _honkEvent.Post(gameObject);
        yield return new WaitForSeconds(0.3f);
        _turnSprite.sprites[1] = idleSprite;

        yield return new WaitForSeconds(0.05f);
        _mouthIsOpen = false;
    }
}
