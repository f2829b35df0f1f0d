using UnityEngine;

/// <summary>
/// The story as an ordered list of chapters, each an ordered list of snapshots, with the position of
/// the current one. Positions compare in reading order: chapter by chapter, then snapshot by snapshot.
/// </summary>
[CreateAssetMenu(fileName = "SnapshotTimeline", menuName = "ScriptableObjects/SnapshotTimeline")]
public class SnapshotTimeline : ScriptableObject
{
    public SnapshotChapter[] chapters;

    private int _currentChapterIndex;

    public int currentChapterIndex => _currentChapterIndex;

    public SnapshotChapter currentChapter => chapters.Length == 0 ? null : chapters[_currentChapterIndex];

    public Snapshot currentSnapshot => currentChapter ? currentChapter.currentSnapshot : null;

    public int totalSnapshotCount
    {
        get
        {
            int count = 0;
            foreach (var chapter in chapters)
                count += chapter.snapshots.Length;
            return count;
        }
    }

    /// <summary>
    /// Clamps both numbers, so a stale save still lands on a snapshot.
    /// </summary>
    public void SetPosition(int chapterNum, int snapshotNum)
    {
        if (chapters.Length == 0) { return; }
        _currentChapterIndex = Mathf.Clamp(chapterNum, 0, chapters.Length - 1);
        currentChapter.currentSnapshotIndex = snapshotNum;
    }

    /// <summary>
    /// Moves to the snapshot's first place in the timeline; false if it is in no chapter.
    /// </summary>
    public bool SetSnapshot(Snapshot snapshot)
    {
        for (int c = 0; c < chapters.Length; c++)
        {
            int index = System.Array.IndexOf(chapters[c].snapshots, snapshot);
            if (index >= 0)
            {
                SetPosition(c, index);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Steps to the next snapshot, into the next chapter at a chapter's end; false at the end of the timeline.
    /// </summary>
    public bool Next()
    {
        if (!currentChapter) { return false; }
        if (currentChapter.Increment()) { return true; }
        if (_currentChapterIndex >= chapters.Length - 1) { return false; }
        SetPosition(_currentChapterIndex + 1, 0);
        return true;
    }

    public bool Previous()
    {
        if (!currentChapter) { return false; }
        if (currentChapter.Decrement()) { return true; }
        if (_currentChapterIndex == 0) { return false; }
        SetPosition(_currentChapterIndex - 1, chapters[_currentChapterIndex - 1].snapshots.Length - 1);
        return true;
    }

    public int GetSnapshotAbsolutePosition(int chapterNum, int snapshotNum)
    {
        int position = 0;
        for (int c = 0; c < chapterNum && c < chapters.Length; c++)
            position += chapters[c].snapshots.Length;
        return position + snapshotNum;
    }

    /// <summary>
    /// The snapshot's place in reading order: in the given chapter if it holds it, the current place if it
    /// is the current snapshot, else its first place; -1 if the timeline doesn't hold it.
    /// </summary>
    private int GetPosition(Snapshot snapshot, SnapshotChapter inChapter = null)
    {
        if (!snapshot) { return -1; }
        int chapterIndex = System.Array.IndexOf(chapters, inChapter);
        if (chapterIndex >= 0)
        {
            int index = System.Array.IndexOf(chapters[chapterIndex].snapshots, snapshot);
            if (index >= 0) { return GetSnapshotAbsolutePosition(chapterIndex, index); }
        }
        if (snapshot == currentSnapshot)
        {
            return GetSnapshotAbsolutePosition(_currentChapterIndex, currentChapter.currentSnapshotIndex);
        }
        for (int c = 0; c < chapters.Length; c++)
        {
            int index = System.Array.IndexOf(chapters[c].snapshots, snapshot);
            if (index >= 0) { return GetSnapshotAbsolutePosition(c, index); }
        }
        return -1;
    }

    /// <summary>
    /// Below zero when a comes before b, zero when they share a place, above zero when a comes after b.
    /// </summary>
    public int CompareSnapshots(Snapshot a, Snapshot b)
    {
        return GetPosition(a) - GetPosition(b);
    }

    /// <summary>
    /// True when the checked snapshot (the current one if none is given) lies from firstSnapshot (found in
    /// firstChapter) up to and including lastSnapshot. A first snapshot the timeline doesn't hold never
    /// matches; a missing last snapshot leaves the interval open to the end.
    /// </summary>
    public bool CheckInterval(SnapshotChapter firstChapter, Snapshot firstSnapshot, Snapshot lastSnapshot,
        SnapshotChapter checkChapter = null, Snapshot checkSnapshot = null)
    {
        int first = GetPosition(firstSnapshot, firstChapter);
        if (first < 0) { return false; }

        int last = GetPosition(lastSnapshot, firstChapter);
        if (last < 0) { last = int.MaxValue; }

        int check = checkSnapshot ? GetPosition(checkSnapshot, checkChapter)
            : currentChapter ? GetSnapshotAbsolutePosition(_currentChapterIndex, currentChapter.currentSnapshotIndex) : -1;

        return check >= first && check <= last;
    }
}
