using System;

/// <summary>
/// Several conditions joined by and/or, the whole result optionally inverted.
/// </summary>
[Serializable]
public class SuperCondition
{
    public CheckOperator checkOperator;
    public Condition[] conditions;
    public bool inverselyDependent;

    public bool Check()
    {
        return Combine(condition => condition.Check());
    }

    public bool CheckAgainst(Snapshot snapshot, SnapshotTimeline timeline, SnapshotChapter checkChapter)
    {
        return Combine(condition => condition.CheckAgainst(snapshot, timeline, checkChapter));
    }

    /// <summary>
    /// With no conditions, and holds while or doesn't.
    /// </summary>
    private bool Combine(Func<Condition, bool> check)
    {
        bool result = checkOperator == CheckOperator.and;
        foreach (var condition in conditions)
        {
            if (checkOperator == CheckOperator.and)
                result &= check(condition);
            else
                result |= check(condition);
        }

        return inverselyDependent ? !result : result;
    }
}
