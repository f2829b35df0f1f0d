using UnityEngine;

/// <summary>
/// A widget prefab that a Snapshot can point to, like the other widgets (see TimeWidget). Nothing
/// reads it at run time; it only marks the prefab.
/// </summary>
public class SnapshotWidget : MonoBehaviour
{
}
