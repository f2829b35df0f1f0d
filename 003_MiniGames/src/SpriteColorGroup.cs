using UnityEngine;

/// <summary>
/// Tints every SpriteRenderer under this object with one colour: each sprite's own colour as set
/// up in the scene is multiplied by color, and its current alpha is kept, so black blacks the
/// group out and white restores it.
/// </summary>
public class SpriteColorGroup : MonoBehaviour
{
    public Color color = Color.white;

    SpriteRenderer[] _spriteRenderers;
    Color[] _ownColors;

    void Awake()
    {
        CollectRenderers();
    }

    void CollectRenderers()
    {
        _spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
        _ownColors = new Color[_spriteRenderers.Length];
        for (int i = 0; i < _spriteRenderers.Length; i++)
        {
            _ownColors[i] = _spriteRenderers[i].color;
        }
    }

    public void UpdateColor()
    {
        // Collected here too when UpdateColor comes before this object's Awake.
        if (_spriteRenderers == null) CollectRenderers();

        for (int i = 0; i < _spriteRenderers.Length; i++)
        {
            if (!_spriteRenderers[i]) continue;

            Color c = _ownColors[i] * color;
            c.a = _spriteRenderers[i].color.a;
            _spriteRenderers[i].color = c;
        }
    }
}
