/*
 * Names an audio event to post when the location changes from one named location to another. The
 * Odin attributes lay the three fields out on a single inspector row.
 */
using System;
using UnityEngine;

[Serializable]
public class LocationTransitionEvent
{
    [Sirenix.OdinInspector.HorizontalGroup()]
    [Sirenix.OdinInspector.LabelText("")]
    [Sirenix.OdinInspector.LabelWidth(20)]
    public string from;

    [Sirenix.OdinInspector.HorizontalGroup()]
    [Sirenix.OdinInspector.LabelText("->")]
    [Sirenix.OdinInspector.LabelWidth(20)]
    public string to;
    
    [Sirenix.OdinInspector.HorizontalGroup()]
    [Sirenix.OdinInspector.LabelText("event:")]
    [Sirenix.OdinInspector.LabelWidth(40)]
    public string eventName;
}
