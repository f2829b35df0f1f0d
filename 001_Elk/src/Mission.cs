using UnityEngine;

/// <summary>
/// Runtime state of one mission asset; completion is saved under the asset's id.
/// </summary>
public class Mission
{
    public System.Action OnComplete;
    public MissionSO missionSO;
    public State state = State.incomplete;

    public Mission(MissionSO missionSO)
    {
        this.missionSO = missionSO;
        // Only a stored 1 counts as completed; a missing key reads as -1, so the mission starts
        // incomplete.
        this.state = (PlayerPrefsManager.GetInt(this.missionSO.id, -1) == 1) ? State.completed : State.incomplete;
    }
    
    /// <summary>
    /// Complete the mission.
    /// </summary>
    /// <returns>
    ///  True if this mission was not previously completed.
    /// False if the mission was already completed.
    /// </returns>
    public bool Complete()
    {
        if (state == State.incomplete)
        {
            state = State.completed;
            // Stores 1, the value the constructor checks for.
            PlayerPrefsManager.SetInt(missionSO.id, (int) state);
            OnComplete?.Invoke();
            return true;
        }

        return false;
    }

    public enum State
    {
        incomplete = 0,
        completed = 1
    }
}
