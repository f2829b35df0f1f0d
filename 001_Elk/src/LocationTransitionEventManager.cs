/*
 * On each location change, posts every transition audio event that the current snapshot lists for
 * the move from the previous location to the new one. It then remembers the new location as the
 * next starting point.
 */
using UnityEngine;

public class LocationTransitionEventManager : MonoBehaviour
{
    string _lastLocation;

    void OnEnable()
    {
        LocationManager.OnLocationChange += HandleLocationChange;
    }

    void OnDisable()
    {
        LocationManager.OnLocationChange -= HandleLocationChange;
    }

    void HandleLocationChange(string locationName)
    {
        foreach (LocationTransitionEvent locationTransitionEvent in SnapshotManager.instance.currentSnapshot.transitionAudioEvents.GetTransitions(_lastLocation, locationName))
        {
            Audio.Event(locationTransitionEvent.eventName);
        }
        
        _lastLocation = locationName;
    }
}
