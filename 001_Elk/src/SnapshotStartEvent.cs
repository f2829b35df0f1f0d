/*
 * Pairs an audio event name with a LoadCondition fireType. Odin draws the pair on one unlabelled
 * inspector row.
 */
using System;
using UnityEngine;

[Serializable]
public class SnapshotStartEvent
{
    [Sirenix.OdinInspector.HorizontalGroup()]
    [Sirenix.OdinInspector.LabelText("")]
    public string eventName;

    [Sirenix.OdinInspector.HorizontalGroup()]
    [Sirenix.OdinInspector.LabelText("")]
    [Sirenix.OdinInspector.LabelWidth(60)]
    public LoadCondition fireType;
}
