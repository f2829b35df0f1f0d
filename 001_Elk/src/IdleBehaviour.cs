/*
 * Serializable settings for one idle pose, where the inspector shows turnDirection only while
 * useTurnDirection is set.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

[Serializable]
public class IdleBehaviour
{
    [ShowIfAttribute("useTurnDirection")]
    public TurnDirection turnDirection;
    public string expression;
    public string lookTarget;
    public string talkTo;
    public string[] talkingExpressions;
    public string animation;
    public bool useTurnDirection = true;
}
