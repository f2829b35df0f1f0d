/*
 * Asset holding an ordered array of snapshots and a clamped cursor into it. Setting
 * currentSnapshotIndex, directly or through Increment and Decrement, clamps the value and
 * refreshes currentSnapshot. CheckInterval tests whether a snapshot lies within a span of the
 * array.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;


[CreateAssetMenu(fileName = "SnapshotChapter", menuName = "ScriptableObjects/SnapshotChapter")]
public class SnapshotChapter : ScriptableObject
{
    public int currentSnapshotIndex
    {
        get => _currentSnapshotIndex;
        set
        {
            // Clamps the value into the array. With an empty array, currentSnapshot becomes null
            // through GetSnapshot.
            _currentSnapshotIndex = Mathf.Clamp(value, 0, snapshots.Length-1);
            UpdateCurrent();
        }
    }

    /// <summary>
    /// Stays null until currentSnapshotIndex is first assigned, because only the setter refreshes
    /// it.
    /// </summary>
    public Snapshot currentSnapshot { get; private set; }
        
    private int _currentSnapshotIndex;
    
    public Snapshot[] snapshots;

    public YarnProgram[] textAssets;

    public string[] baseScenes;


    public Snapshot GetSnapshot(int index)
    {
        if (snapshots.Length == 0) { return null; }
        index = Mathf.Clamp(index, 0, snapshots.Length - 1);
        return snapshots[index];
    }

    public bool Increment()
    {
        int oldSnapshotIndex = _currentSnapshotIndex;
        currentSnapshotIndex += 1;
        // Returns true only when the index moved. With five snapshots at index 4, the clamp keeps
        // 4 and Increment returns false.
        return !(oldSnapshotIndex == _currentSnapshotIndex);
    }

    public bool Decrement()
    {
        int oldSnapshotIndex = _currentSnapshotIndex;
        currentSnapshotIndex -= 1;
        return !(oldSnapshotIndex == _currentSnapshotIndex);
    }

    public bool CheckInterval(Snapshot firstSnapshot, Snapshot lastSnapshot, Snapshot checkSnapshot = null)
    {
        Snapshot checkAgainst = checkSnapshot ? checkSnapshot : currentSnapshot;

        int firstIndex = -1;
        for (int i = 0; i < snapshots.Length; i++)
        {
            if (firstSnapshot == snapshots[i])
            {
                firstIndex = i;
                break;
            }
        }

        if (firstIndex == -1) { return false; }

        // Scans from firstSnapshot and tests checkAgainst before lastSnapshot, so both ends are
        // inclusive; if lastSnapshot is never reached, the span runs to the end. Example: for A,
        // B, C, D with first B and last C, B and C give true while A and D give false.
        for (int i = firstIndex; i < snapshots.Length; i++)
        {
            if (checkAgainst == snapshots[i]) { return true; }
            if (lastSnapshot == snapshots[i]) { return false; }
        }

        return false;
    }

    private void UpdateCurrent()
    {
        currentSnapshot = GetSnapshot(_currentSnapshotIndex);
    }
}
