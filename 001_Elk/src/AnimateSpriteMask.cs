/*
 * Each LateUpdate, copies the SpriteRenderer's current sprite onto the SpriteMask on the same
 * object, so the mask follows sprite animation, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimateSpriteMask : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;
    private SpriteMask _spriteMask;

    private void Awake()
    {
        _spriteRenderer = this.GetComponent<SpriteRenderer>();
        _spriteMask = this.GetComponent<SpriteMask>();
    }

    private void LateUpdate()
    {
        _spriteMask.sprite = _spriteRenderer.sprite;
    }
}
