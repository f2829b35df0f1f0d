/*
 * A Yarn command disables every listed sprite renderer; nothing in this class re-enables them.
 */
using UnityEngine;
using Yarn.Unity;

public class RaftPhone : MonoBehaviour
{
    public SpriteRenderer[] hidableSprites;

    [YarnCommand("Hide")]
    public void Hide()
    {
        foreach (SpriteRenderer spriteRenderer in hidableSprites)
        {
            spriteRenderer.enabled = false;
        }
    }
}
