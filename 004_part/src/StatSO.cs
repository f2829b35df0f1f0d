/*
 * Asset defining a stat id, creatable from the Unity asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Stat", menuName = "ScriptableObjects/Stat")]
public class StatSO : ScriptableObject
{
    public string id;
}
