/*
 * Asset holding hand sprites, plus an optional left-hand set that the inspector shows only when
 * the flag is set.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "HandSkin", menuName = "ScriptableObjects/HandSkin")]
public class HandSkin : ScriptableObject
{
    public Sprite[] sprites;
    public bool usedDifferentSpritesForLeft;
    [ShowIf("usedDifferentSpritesForLeft")]
    public Sprite[] spritesLeft;
}
