/*
 * Builds one zero-valued stat per StatSO id and stores no updates.
 */
using UnityEngine;

public class PlaceholderStatInterface : StatInterface {
    public Coroutine GetAllStats(StatSO[] statSOs, out Stat[] stats) {
        stats = new Stat[statSOs.Length];
        for (int i = 0; i < stats.Length; i++) {
            stats[i] = new Stat() {
                id = statSOs[i].id
            };
        }
        // Yielding null resumes the caller next frame.
        return null;
    }

    public void UpdateStat(Stat stat) {
    }
}
