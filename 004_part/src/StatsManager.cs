/*
 * Keeps the active set of stats, loads it once through a StatInterface, and changes it only
 * through set and increase calls. Initialize must run, and its coroutine must finish, before any
 * other call, because lookups scan the array it fills. Each change goes to the interface first and
 * is then broadcast through the static event.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(StatInterface))]
public class StatsManager : MonoBehaviour
{
    /// <summary>
    /// Last manager to awaken; a later Awake replaces it.
    /// </summary>
    public static StatsManager instance;
    public StatSO[] statSOs;
    public static event Action<Stat> onStatUpdated;

    private StatInterface _statInterface;

    private bool _initialized = false;
    private Stat[] _stats;

    private void Awake() {
        instance = this;

        _statInterface = GetComponent<StatInterface>();
        if (_statInterface == null) {
            Debug.LogWarning("Using placeholder stat interface");
            _statInterface = new PlaceholderStatInterface();
        }
    }

    public Coroutine Initialize() {
        if (_initialized) {
            Debug.LogError("stats manager already initialized");
        }

        return StartCoroutine(InitializeCr());
    }

    private IEnumerator InitializeCr() {
        // The out argument fills _stats before the yield, so the wait only covers the interface's
        // coroutine.
        yield return _statInterface.GetAllStats(statSOs, out _stats);

        _initialized = true;
    }

    public void SetStat(StatSO statSO, int value) {
        if (!_initialized) {
            Debug.LogError("Cannot set stat. Stats manager not initialized");
        }

        Stat stat = GetStat(statSO);
        stat.value = value;

        _statInterface.UpdateStat(stat);
        onStatUpdated?.Invoke(stat);
    }


    /// <summary>
    /// A negative amount lowers the stat; the int widens into the long value.
    /// </summary>
    public void IncreaseStat(StatSO statSO, int amount) {
        if (!_initialized) {
            Debug.LogError("stats manager not initialized");
        }

        Stat stat = GetStat(statSO);
        stat.value += amount;

        _statInterface.UpdateStat(stat);
        onStatUpdated?.Invoke(stat);
    }

    /// <summary>
    /// Linear scan comparing ids as strings; if ids repeat, the first match wins.
    /// </summary>
    private Stat GetStat(StatSO statSO) {
        if (!_initialized) {
            Debug.LogError("stats manager not initialized");
        }

        foreach (Stat s in _stats) {
            if (s.id == statSO.id) {
                return s;
            }
        }
        Debug.LogError($"Stat with id {statSO.id} not found in _stats");
        return null;
    }

    /// <summary>
    /// Returns a separate Stat, so setting the copy's value to 5 leaves the manager's stat
    /// unchanged.
    /// </summary>
    public Stat GetStatCopy(StatSO statSO) {
        Stat stat = GetStat(statSO);

        return new Stat {
            id = stat.id,
            value = stat.value
        };
    }
}

public interface StatInterface {
    Coroutine GetAllStats(StatSO[] statSOs, out Stat[] stats);
    void UpdateStat(Stat stat);
}
