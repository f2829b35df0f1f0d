/*
 * Shows, hides or enables interaction on its object according to snapshot conditions. On first
 * use, Init copies the inspector fields into a single Condition, or for the mix method takes the
 * conditions array and operator, and wraps them in a SuperCondition that every check goes through.
 * CheckSnapshotAndSet evaluates against the current snapshot and applies the result through Set.
 * CheckAgainst evaluates any given snapshot without applying anything. The SetAppear Yarn command
 * sets the result directly.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using Yarn.Unity;
using Object = UnityEngine.Object;


public class SnapshotDependent : MonoBehaviour
{
    public ControlMethod controlMethod;
    public CheckMethod checkMethod;

    [ShowIf("checkMethod", CheckMethod.weather)]
    public Weather weather;
    [ShowIf("checkMethod", CheckMethod.timeOfDay)]
    public TimeOfDay timeOfDay;
    [ShowIf("checkMethod", CheckMethod.timeline)]
    [AssetList] public Snapshot appearSnapshot;
    [ShowIf("checkMethod", CheckMethod.timeline)]
    [AssetList] public Snapshot lastSnapshotIfAny;
    [ShowIf("checkMethod", CheckMethod.timeline)]
    [AssetList] public SnapshotChapter appearChapter;
    [ShowIf("checkMethod", CheckMethod.specificSnapshots)]
    public System.Collections.Generic.List<Snapshot> appearSnapshots;
    [ShowIf("checkMethod", CheckMethod.specificChapters)]
    public System.Collections.Generic.List<SnapshotChapter> appearChapters;
    [ShowIf("checkMethod", CheckMethod.mix)]
    public CheckOperator checkOperator;
    [ShowIf("checkMethod", CheckMethod.mix)]
    public Condition[] conditions;
    [ShowIf("checkMethod", CheckMethod.appearFrom)]
    [AssetList] public Snapshot appearFromSnapshot;
    [ShowIf("checkMethod", CheckMethod.variableSet)]
    public string variable = "";

    public bool inverselyDependent;

    /// <summary>
    /// Set by Init. Every entry point that evaluates conditions calls Init first while this is
    /// false.
    /// </summary>
    private bool _wasInitialized;
    private SimpleI _simpleI;
    private SuperCondition _superCondition;

    #region Lifecycle
    private void Init()
    {
        _simpleI = GetComponent<SimpleI>();

        _wasInitialized = true;

        // Field values are copied once here, so later changes to checkMethod or the value fields
        // are not seen. The two lists are shared by reference, so later changes to their contents
        // are seen.
        Condition dummyCondition = new Condition
        {
            checkMethod = checkMethod,
            weather = weather,
            timeOfDay = timeOfDay,
            appearSnapshot = appearSnapshot,
            lastSnapshotIfAny = lastSnapshotIfAny,
            appearChapter = appearChapter,
            appearSnapshots = appearSnapshots,
            appearChapters = appearChapters,
            inverselyDependent = inverselyDependent,
            appearFromSnapshot = appearFromSnapshot,
            variable = variable
        };
        
        if (checkMethod == CheckMethod.mix)
        {
            _superCondition = new SuperCondition
            {
                checkOperator = this.checkOperator,
                conditions = this.conditions,
                inverselyDependent = this.inverselyDependent
            };   
        }
        else
        {
            // Wrapper inversion is false here because the single condition already applies
            // inverselyDependent itself. In the mix branch, inversion belongs to the
            // SuperCondition instead.
            _superCondition = new SuperCondition
            {
                checkOperator = CheckOperator.or,
                conditions = new[] { dummyCondition },
                inverselyDependent = false
            };
        }
    }
    #endregion

    public void CheckSnapshotAndSet()
    {
        if (!_wasInitialized)
        {
            Init();
        }
        
        // With no manager or no current snapshot, the object is left in its present state rather
        // than hidden.
        if (!SnapshotManager.instance || !SnapshotManager.instance.currentSnapshot) { return; }
        bool doAppear = Check();
        Set(doAppear);
    }

    private void Set(bool doAppear)
    {
        switch (controlMethod)
        {
            case ControlMethod.gameObject:
                gameObject.SetActive(doAppear);
                break;
            case ControlMethod.interactability:
                _simpleI.interactable = doAppear;
                // Turning interaction off also resets the SimpleI component through
                // SetToDefaultState; turning it on does not.
                if (!doAppear)
                {
                    _simpleI.SetToDefaultState();
                }
                break;
        }
    }
    
    private bool Check()
    {
        if (!_wasInitialized)
        {
            Init();
        }
        
        return _superCondition.Check();
    }

    [YarnCommand("SetAppear")]
    public void SetAppear(string newAppear)
    {
        // bool.Parse accepts true or false in any letter case and throws FormatException for any
        // other text.
        Set(bool.Parse(newAppear));
    }

    public bool CheckAgainst(Snapshot snapshot, SnapshotTimeline timeline, SnapshotChapter checkChapter = null)
    {
        if (!_wasInitialized)
        {
            Init();
        }
        
        return _superCondition.CheckAgainst(snapshot, timeline, checkChapter);
    }
    
    public enum ControlMethod { gameObject, interactability }
}
