/*
 * Feeds three stats from game events while enabled. It records the save file's progress percentage
 * after each snapshot change and counts footsteps and interactions by player-controllable
 * characters. Handlers are removed in OnDisable, so a disabled reporter records nothing.
 */
using UnityEngine;

public class ElkStatsReporter : MonoBehaviour
{
    public StatSO progressStat;
    public StatSO stepsStat;
    public StatSO interactStat;

    private void OnEnable()
    {
        SnapshotManager.OnChangeSnapshotLate += HandleNextSnapshotLate;
        FootSystem.onFootstep += HandleFootstep;
        NpcDialogueAgent.onDoInteracting += HandleDoInteracting;
    }

    private void OnDisable()
    {
        SnapshotManager.OnChangeSnapshotLate -= HandleNextSnapshotLate;
        FootSystem.onFootstep -= HandleFootstep;
        NpcDialogueAgent.onDoInteracting -= HandleDoInteracting;
    }

    private void HandleNextSnapshotLate(Snapshot snapshot)
    {
        // Rounds the percentage and treats 99 as 100, so 98.6 becomes 99 and then 100.
        int currentPercentage = Mathf.RoundToInt(SaveFileText.GetPercentageProgress(ProgressLoaderSaver.currentSaveFile));

        if (currentPercentage == 99)
        {
            currentPercentage = 100;
        }
        // The stat is only raised, never lowered, so a lower percentage leaves it unchanged.
        if(StatsManager.instance.GetStatCopy(progressStat).value < currentPercentage)
        {
            StatsManager.instance.SetStat(progressStat, currentPercentage);    
        }
    }

    private void HandleFootstep(NpcCharacter npcCharacter)
    {
        // Steps by characters that are not player-controllable are ignored.
        if (npcCharacter.playerControllable)
        {
            StatsManager.instance.IncreaseStat(stepsStat, 1);
        }
    }

    private void HandleDoInteracting(NpcCharacter npcCharacter)
    {
        if (npcCharacter.playerControllable)
        {
            StatsManager.instance.IncreaseStat(interactStat, 1);
        }
    }
}
