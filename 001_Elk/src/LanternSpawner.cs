/*
 * On every location change of this NPC, removes its left-hand lantern and gives it a new one only
 * when it is outside, or a special condition passes, and it is night or dream darkness.
 */
using UnityEngine;

public class LanternSpawner : MonoBehaviour
{
    public GameObject lanternPrefab;
    public SuperCondition specialCondition;
    
    private NpcCharacter _character;
    private ObjectLocation _objectLocation;

    private void Awake()
    {
        _character = GetComponent<NpcCharacter>();
        _objectLocation = GetComponent<ObjectLocation>();
        _objectLocation.OnLocationChange += HandleNewLocation;
    }

    private void HandleNewLocation(string newLocation, bool isOutside)
    {
        // The lantern is always removed first, so it disappears indoors or in daylight and is
        // never held twice.
        _character.PutAwayL("Lantern");
        // Weather is tested as a bit flag, so dream darkness counts even when combined with other
        // weather.
        if ((isOutside || specialCondition.Check()) &&
                (SnapshotManager.instance.currentSnapshot.timeOfDay == TimeOfDay.night ||
                 ((SnapshotManager.instance.currentSnapshot.weather & Weather.dreamDarkness) != 0)))
        {
            _character.HoldPrefabL(lanternPrefab);
        }
    }
}
