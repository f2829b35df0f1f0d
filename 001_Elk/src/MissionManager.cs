/*
 * Builds runtime Mission objects from the MissionSO assets once player prefs are loaded, and
 * completes missions by id. CompleteMission reports each call through exactly one of three static
 * events: newly completed, already completed, or id not found.
 */
using System;
using UnityEngine;

public class MissionManager : MonoBehaviour
{
    public static Action<Mission> onMissionCompleted;
    public static Action<Mission> onMissionAlreadyCompleted;
    public static Action<string> onMissionNotFound;
    
    public static MissionManager instance;
    
    public MissionSO[] missionsSO;
    Mission[] _missions;
    
    void Awake()
    {
        // Each Mission reads its saved state in its constructor, so setup waits for OnDataLoaded
        // when prefs are not loaded yet. Until then, _missions is null.
        if (PlayerPrefsManager.DataLoaded)
        {
            SetupMissions();    
        }
        else
        {
            PlayerPrefsManager.OnDataLoaded += SetupMissions;
        }
        
        instance = this;
    }

    void SetupMissions()
    {
        _missions = new Mission[missionsSO.Length];
        for (int i = 0; i < missionsSO.Length; i++)
        {
            _missions[i] = new Mission(missionsSO[i]);
        }
    }

    public void CompleteMission(string id)
    {
        for (int i = 0; i < _missions.Length; i++)
        {
            // Compares the mission id; the first match wins, so later duplicates are never
            // reached.
            if (_missions[i].missionSO.id == id)
            {
                if (_missions[i].Complete())
                {
                    onMissionCompleted?.Invoke(_missions[i]);   
                }
                else
                {
                    onMissionAlreadyCompleted?.Invoke(_missions[i]);   
                }
                return;
            }
        }
        onMissionNotFound?.Invoke(id);
    }

    public void CompleteMission(MissionSO mission)
    { 
        // Delegates by id, so two assets that share an id act as one mission.
        CompleteMission(mission.id);
    }
}
