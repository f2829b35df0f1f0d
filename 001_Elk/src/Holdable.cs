/*
 * A Yarn "Show" command enables every SpriteRenderer in hidableSprites; nothing here hides them
 * again.
 */
using UnityEngine;
using Yarn.Unity;

public class Holdable : MonoBehaviour
{
    public SpriteRenderer[] hidableSprites;

    [YarnCommand("Show")]
    public void Show()
    {
        foreach (SpriteRenderer hidableSprite in hidableSprites)
        {
            hidableSprite.enabled = true;
        }
    }
}
