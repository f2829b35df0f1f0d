/*
 * Moves the squirrel along an arc to a hotspot chosen by index within its own location, started
 * from Yarn through the JumpTo command. JumpTo records the start point, resets the timer and shows
 * the jump sprite. Update advances the arc until jumpTime elapses, then shows idleSprite and
 * clears the target.
 */
using Yarn.Unity;
using UnityEngine;

public class Squirrel : MonoBehaviour
{
    public float jumpTime;
    public float jumpHeight;
    public Sprite jumpSprite;
    public Sprite idleSprite;

    public Hotspot jumpToTarget { get; private set; }
    public ObjectLocation myObjectLocation { get; private set; }

    float _jumpTimer;
	Vector3 _jumpStartPosition;
    SpriteRenderer _spriteRenderer;


    void Awake()
    {
        myObjectLocation = GetComponent<ObjectLocation>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (jumpToTarget)
        {
            _jumpTimer += Time.deltaTime;
            // Parabola that is 0 at start and end and 1 at the midpoint. With jumpTime 0.5 and
            // timer 0.125, t = 0.25, 2*(0.25-0.5) = -0.5, squared 0.25, so y = 0.75.
            float y = 1f - Mathf.Pow(2f * (_jumpTimer / jumpTime - 0.5f), 2f);
            // The target position is read each frame, so a moving hotspot is followed.
            transform.position = Vector3.Lerp(_jumpStartPosition, jumpToTarget.transform.position, _jumpTimer / jumpTime) + Vector3.up * jumpHeight * y;
            if (_jumpTimer >= jumpTime)
            {
                _spriteRenderer.sprite = idleSprite;
                jumpToTarget = null;
            }
        }
    }

    [YarnCommand("JumpTo")]
    public void JumpTo(string hotspotInstruction)
    {
        // int.Parse throws FormatException on non-numeric text.
        JumpTo(int.Parse(hotspotInstruction));
    }

    public void JumpTo(int hotspotIndex)
    {
        jumpToTarget = HotspotHolder.GetHotspot(hotspotIndex, myObjectLocation.myLocation);
        _jumpTimer = 0;
        _jumpStartPosition = transform.position;
        _spriteRenderer.sprite = jumpSprite;
    }
}
