using UnityEngine;

/// <summary>
/// Sorts the sprite by its z position: the nearer to the camera (lower z), the higher the sorting
/// order, a hundredth of a unit per step.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteOrderInZ : MonoBehaviour
{
    SpriteRenderer _spriteRenderer;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void LateUpdate()
    {
        _spriteRenderer.sortingOrder = -Mathf.RoundToInt(transform.position.z * 100);
    }
}
