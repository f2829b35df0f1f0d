/*
 * Ties an object's visibility to LocationManager's current location, so it shows only when its own
 * location name matches, ignoring case. An object keeps a stored location, acts as a location
 * controller that takes every new location, or follows another ObjectLocation, copying its
 * location and staying half a unit from it. Initialize subscribes to changes and applies the
 * current location; SceneObjects calls it during scene load for objects not yet initialized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectLocation : MonoBehaviour
{
    readonly bool DEBUG = true;
    /// <summary>
    /// Static list of live instances flagged isAffectedByTimeCapsule, filled in Awake and emptied
    /// in OnDestroy.
    /// </summary>
    public static List<ObjectLocation> timeCapsuleAffected = new List<ObjectLocation>();

    public bool hasBeenInitialized { get; private set; } = false;

    public Action OnUpdateVisible;
    public Action<string, bool> OnLocationChange;

    public bool locationControllerObject;

    public bool onlyHide = false;
    public bool isAffectedByTimeCapsule;

    public Behaviour[] componentsToControl;

    [SerializeField] [Sirenix.OdinInspector.HideIf("locationControllerObject")]
    string _myLocation;

    public string myLocation
    {
        get => _myLocation;
        set
        {
            // Ignored while following a target or when the value is unchanged, so listeners hear
            // only real changes.
            if (!_followTarget && value != _myLocation)
            {
                _myLocation = value;
                OnLocationChange?.Invoke(_myLocation, isOutside);
                UpdateVisible();
            }
        }
    }

    public bool isOutside { get => LocationManager.CheckOutside(_myLocation); }

    ObjectLocation _followTarget;

    SpriteRenderer[] _spriteRenderers;

    SpriteMask[] _spriteMasks;
    Collider2D[] _colliders;

    void Awake()
    {
        _spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
        _colliders = GetComponentsInChildren<Collider2D>(true);
        _spriteMasks = GetComponentsInChildren<SpriteMask>(true);
    
        if (isAffectedByTimeCapsule)
            timeCapsuleAffected.Add(this);
    }

    public void Initialize()
    {
        // Subscribed here and removed only in OnDestroy, not on disable, so an object deactivated
        // by UpdateVisible still hears later changes and can reactivate itself.
        LocationManager.OnLocationChange += HandleNewLocation;
        HandleNewLocation(LocationManager.instance.currentLocation);
        hasBeenInitialized = true;
    }

    void OnDestroy()
    {
        LocationManager.OnLocationChange -= HandleNewLocation;

        if (isAffectedByTimeCapsule)
            timeCapsuleAffected?.Remove(this);
    }

    void HandleNewLocation(string newLocation)
    {
        // Followers are moved on every change: a target at (0,0,0) and a follower at (3,4,0) give
        // (0.3,0.4,0); a follower exactly on its target stays there, since a zero vector
        // normalizes to zero.
        if (_followTarget) // I am a shadow / projection
        {
            if (_followTarget.locationControllerObject) // Follow my target's location
            {
                // A controller target takes newLocation as well, so the follower uses it directly.
                _myLocation = newLocation;
                OnLocationChange?.Invoke(_myLocation, isOutside);
            }
            else // Follow the target's true location
            {
                _myLocation = _followTarget.myLocation;
                OnLocationChange?.Invoke(_myLocation, isOutside);
            }

            // We always follow our target
            transform.position = (transform.position - _followTarget.transform.position).normalized * 0.5f + _followTarget.transform.position;
        }
        else if (locationControllerObject) // I am the true location
        {
            _myLocation = newLocation;
            OnLocationChange?.Invoke(_myLocation, isOutside);
        }

        UpdateVisible();
    }

    void UpdateVisible()
    {
        if (DEBUG)
            Debug.Log("Updating visible of object " + gameObject.name + " of location " + _myLocation);
        
        if (LocationManager.instance && LocationManager.instance.currentLocation != null)
        {
            // The ordinal, case-insensitive compare makes Cave and cave the same location.
            bool visible = LocationManager.instance.currentLocation.Equals(_myLocation, System.StringComparison.OrdinalIgnoreCase);
            if (DEBUG)
                Debug.Log("Setting visible of object " + gameObject.name + " of location " + _myLocation + " to location " + LocationManager.instance.currentLocation + " which is " + visible);
            // onlyHide keeps the GameObject active and toggles only renderers, colliders and
            // masks, which Awake collected from inactive children too, so its scripts keep
            // running.
            if (onlyHide)
            {
                foreach (var r in _spriteRenderers)
                    r.enabled = visible;
                foreach (var c in _colliders)
                    c.enabled = visible;
                foreach (var sm in _spriteMasks)
                    sm.enabled = visible;
            }
            else
            {
                gameObject.SetActive(visible);
            }

            if (componentsToControl != null)
            {
                foreach (var c in componentsToControl)
                {
                    if (c)
                        c.enabled = visible;
                }
            }
        }
        else if (DEBUG)
        {
            Debug.Log("Was not able to update visible of " + gameObject.name);
        }

        // Raised even when LocationManager or its current location is missing.
        OnUpdateVisible?.Invoke();
    }

    public void Follow(ObjectLocation followTarget)
    {
        _followTarget = followTarget;
    }

    public void StopFollow()
    {
        _followTarget = null;
    }

    /// <summary>
    /// Editor helper that activates every scene object whose location exactly matches this one and
    /// deactivates the rest; the null scene-name check excludes assets that FindObjectsOfTypeAll
    /// also returns.
    /// </summary>
    [Sirenix.OdinInspector.Button]
    public void SetLocationEditor()
    {
        var objectLocations = Resources.FindObjectsOfTypeAll<ObjectLocation>();
        foreach (var o in objectLocations)
        {
            if (o.gameObject.scene.name != null)
                o.gameObject.SetActive(o.myLocation == myLocation);
        }
    }
}
