/*
 * Pairs a condition with a four-slot sprite array that can be edited in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class BodyPartSpriteSet
{
	public Condition condition;
	public Sprite[] sprites = new Sprite[4];
}
