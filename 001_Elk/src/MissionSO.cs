/*
 * Holds a mission's id and a multi-line internal description, created from the
 * ScriptableObjects/Mission asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Mission", menuName = "ScriptableObjects/Mission")]
public class MissionSO : ScriptableObject
{
    public string id;

    [TextArea]
    public string internalDescription;
}
