/*
 * Evaluates one inspector-configured rule against a snapshot. checkMethod selects which field is
 * tested, and only the fields shown for that method matter. Check reads the current snapshot and
 * timeline from SnapshotManager and passes them to CheckAgainst. CheckAgainst computes the raw
 * result and then flips it when inverselyDependent is set.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = UnityEngine.Object;


[Serializable]
public class Condition
{
    public CheckMethod checkMethod;
    
    [ShowIf("checkMethod", CheckMethod.timeline)]
    [AssetList] public Snapshot appearSnapshot;
    [ShowIf("checkMethod", CheckMethod.timeline)]
    [AssetList] public Snapshot lastSnapshotIfAny;
    [ShowIf("checkMethod", CheckMethod.timeline)]
    [AssetList] public SnapshotChapter appearChapter;
    
    [ShowIf("checkMethod", CheckMethod.weather)]
    public Weather weather;
    [ShowIf("checkMethod", CheckMethod.timeOfDay)]
    public TimeOfDay timeOfDay;
    [ShowIf("checkMethod", CheckMethod.specificSnapshots)]
    public List<Snapshot> appearSnapshots;
    [ShowIf("checkMethod", CheckMethod.specificChapters)]
    public List<SnapshotChapter> appearChapters;
    [ShowIf("checkMethod", CheckMethod.mix)]
    public string mixedConditionsNotSupported = "ever";
    [ShowIf("checkMethod", CheckMethod.appearFrom)]
    [AssetList] public Snapshot appearFromSnapshot;
    [ShowIf("checkMethod", CheckMethod.variableSet)]
    public string variable = "";
    public bool inverselyDependent;

    public bool Check()
    {
        // Without a manager or a current snapshot the answer is false, and inverselyDependent is
        // not applied to it.
        if (!SnapshotManager.instance || !SnapshotManager.instance.currentSnapshot) { return false; }
        return CheckAgainst(SnapshotManager.instance.currentSnapshot, SnapshotManager.instance.snapshotTimeline);
    }

    public bool CheckAgainst(Snapshot snapshot, SnapshotTimeline timeline, SnapshotChapter checkChapter = null)
    {
        // The result starts as true. A checkMethod with no case below, such as mix, therefore
        // gives true before inversion, and so does variableSet when there is no DialogueElk
        // instance.
        bool returnValue = true;
        switch (checkMethod)
        {
            case CheckMethod.timeline:
                if (!appearSnapshot) { return false; }
                // With no end snapshot the rule is an exact match on appearSnapshot, and
                // appearChapter is not consulted.
                if (!lastSnapshotIfAny)
                {
                    returnValue = appearSnapshot == snapshot;
                }
                else
                {
                    // Only the chapter-aware overload receives the snapshot argument. Without
                    // checkChapter, the interval test is not given the snapshot at all.
                    if (checkChapter)
                    {
                        returnValue = timeline.CheckInterval(appearChapter, appearSnapshot, lastSnapshotIfAny, checkChapter, snapshot);
                    }
                    else
                    {
                        returnValue = timeline.CheckInterval(appearChapter, appearSnapshot, lastSnapshotIfAny);
                    }
                }
                break;
            case CheckMethod.weather:
                // This is a bitwise test, so any shared weather bit is a match. A weather value
                // that combines two flags accepts a snapshot with either flag, and a weather value
                // of zero never matches.
                returnValue = (snapshot.weather & weather) != 0;
                break;
            case CheckMethod.specificSnapshots:
                returnValue = appearSnapshots.Contains(snapshot);
                break;
            case CheckMethod.timeOfDay:
                returnValue = snapshot.timeOfDay == timeOfDay;
                break;
            case CheckMethod.specificChapters:
                // An explicit checkChapter takes precedence over the timeline's current chapter.
                if (checkChapter)
                {
                    returnValue = appearChapters.Contains(checkChapter);
                }
                else
                {
                    returnValue = appearChapters.Contains(timeline.currentChapter);
                }
                break;
            case CheckMethod.appearFrom:
                returnValue = timeline.CompareSnapshots(snapshot, appearFromSnapshot) >= 0;
                break;
            case CheckMethod.variableSet:
                if (DialogueElk.instance)
                {
                    // Reads the Yarn variable from the dialogue runner's variable storage and
                    // converts it with AsBool.
                    returnValue = DialogueElk.instance.dialogueRunner.variableStorage.GetValue(variable).AsBool;
                }
                break;
        }

        returnValue = inverselyDependent ? !returnValue : returnValue;

        return returnValue;
    }
}
