/*
 * Holds the current location name and switches it in a coroutine that can hide the change behind a
 * full-screen transition. A switch takes a transition lock and waits for TransitionCanvas to be
 * fully opaque. It then stores the name and raises OnLocationChange, and one frame later it
 * unlocks, waits for the screen to clear and raises OnLocationChangeLate. Names compare ignoring
 * case, and a cooldown drops switches that come too soon after the last one.
 */
using System;
using System.Collections;

using UnityEngine;

public class LocationManager : MonoBehaviour
{
    public static Action<string> OnLocationChange;
    public static Action<string> OnLocationChangeLate;
    public static LocationManager instance;
    public string currentLocation { get; private set; }
    public float locationChangeCooldown;
    float _lastSetLocationTime;

    readonly bool DEBUG = true;

    void OnEnable()
    {
        instance = this;
    }

    private void OnDisable()
    {
        instance = null;
    }

    /// <summary>
    /// Removes every subscriber from both static events, so listeners must register again
    /// afterwards.
    /// </summary>
    public static void Clear()
    {
        OnLocationChange = null;
        OnLocationChangeLate = null;
    }

    [Yarn.Unity.YarnCommand("SetLocation")]
    public Coroutine SetLocation(string location)
    {
        // Returns null when the name already matches, so a caller yielding on the result just
        // waits one frame.
        if (CompareLocationToCurrent(location))
        {
            return null;
        }

        return StartCoroutine(SetLocationCr(location));
    }

    public Coroutine SetLocation(string location, bool doTransition)
    {
        if (CompareLocationToCurrent(location))
        {
            return null;
        }

        return StartCoroutine(SetLocationCr(location, doTransition));
    }

    public IEnumerator SetLocationCr(string location, bool doTransition = true)
    {
        if (DEBUG)
        {
            Debug.Log("Setting new location to " + location);
        }

        // Repeats the wrapper's check, since SetLocationCr is public and may be started directly.
        if (CompareLocationToCurrent(location))
        {
            if (DEBUG)
            {
                Debug.Log("Location " + location + " was already set.");
            }
            yield break;
        }

        // With a cooldown of 0.5 and the last switch at 10.2, any request before 10.7 is dropped
        // and not retried. The field starts at 0, so requests within the first cooldown seconds
        // are dropped as well.
        if (Time.time - _lastSetLocationTime < locationChangeCooldown)
        {
            if (DEBUG)
            {
                Debug.Log("Last location set time was too soon.");
            }

            yield break;
        }

        _lastSetLocationTime = Time.time;

        string unlockName = "lock for switching to location " + location;
        if (doTransition)
        {
            LockManager.SetLock(unlockName, LockManager.LockType.transition);
            yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyOpaque);
        }

        currentLocation = location;
        OnLocationChange?.Invoke(location);

        yield return null;

        if (DEBUG)
        {
            Debug.Log("Done setting new location to " + location);
        }

        if (doTransition)
        {
            LockManager.Unlock(unlockName);
            yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyTransparent);
        }

        OnLocationChangeLate?.Invoke(location);
    }

    public bool CompareLocationToCurrent(string location)
    {
        // A null currentLocation compares as unequal, while a null argument throws.
        return location.Equals(currentLocation, StringComparison.InvariantCultureIgnoreCase);
    }

    public static bool CompareLocations(string locationA, string locationB)
    {
        return locationB.Equals(locationA, StringComparison.InvariantCultureIgnoreCase);
    }

    public bool CheckOutsideCurrent()
    {
        if (currentLocation == null) { return false; }

        return CompareLocationToCurrent("Village") ||
                CompareLocationToCurrent("Outside") ||
                currentLocation.Contains("Exterior") ||
                CompareLocationToCurrent("Shore");
    }

    public static bool CheckOutside(string location)
    {
        // CompareLocations calls Equals on its second argument, so a null location gives false
        // here instead of throwing. The Exterior test is case-sensitive.
        return CompareLocations(location, "Village") ||
                CompareLocations(location, "Outside") ||
                location != null && location.Contains("Exterior") ||
                CompareLocations(location, "Shore");
    }
}
