/*
 * Loops a SpriteRenderer through the sprites array, showing the next frame once more than
 * frameDuration seconds have passed since the last change.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class SimpleAnimation : MonoBehaviour
{
    public Sprite[] sprites;
    public float frameDuration;

    SpriteRenderer _spriteRenderer;
    int _frame;
    float _lastFrameTime;

    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (Time.time - _lastFrameTime > frameDuration)
        {
            _spriteRenderer.sprite = sprites[_frame];
            // Wraps the index, so three sprites play 0, 1, 2, 0.
            _frame = (_frame + 1) % sprites.Length;
            _lastFrameTime = Time.time;
        }
    }
}
