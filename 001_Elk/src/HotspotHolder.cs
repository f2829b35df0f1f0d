/*
 * Registers groups of child Hotspot markers in a static dictionary under a string key, so a
 * hotspot can be looked up by location and index. Each holder builds its key in OnEnable from its
 * parent ObjectLocation, optionally followed by a chapter or snapshot name, or from a custom
 * string, and removes it in OnDisable. The static GetHotspot tries the key for the current
 * snapshot first, then the current chapter, then the bare location. It returns the child hotspot
 * at the given index.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Yarn.Unity;

/// <summary>
/// Marker only; holders collect these from their children.
/// </summary>
public class Hotspot : MonoBehaviour
{
}

public class HotspotHolder : MonoBehaviour
{
    /// <summary>
    /// Shared by all holders, one holder per key.
    /// </summary>
    private static Dictionary<string, HotspotHolder> hotspotHolders = new Dictionary<string, HotspotHolder>();
    
    /// <summary>
    /// Keys: location is myLocation; locationChapter appends the chapter name; locationSnapshot
    /// appends the snapshot name; customLocation is customLookup alone.
    /// </summary>
    public enum LookupMethod
    {
        location,
        locationChapter,
        customLocation,
        locationSnapshot
    }
    
    [ShowIf("lookupMethod", LookupMethod.locationChapter)]
    public SnapshotChapter chapterDependency;

    [ShowIf("lookupMethod", LookupMethod.customLocation)]
    public string customLookup;
    [ShowIf("lookupMethod", LookupMethod.locationSnapshot)]
    public Snapshot snapshotDependency;


    public LookupMethod lookupMethod;
    private Hotspot[] _hotspots;
    ObjectLocation _location;

    public static void Clear()
    {
        hotspotHolders.Clear();
    }
    
    void Awake()
    {
        // Collected once here; GetHotspot indexes follow this array's order.
        _hotspots = GetComponentsInChildren<Hotspot>();
        // Custom keys need no ObjectLocation, so the parent lookup is skipped. The other methods
        // need one above this object.
        if (lookupMethod != LookupMethod.customLocation)
        {
            _location = GetComponentInParent<ObjectLocation>();
        }
    }

    void OnEnable()
    {
        string location = "";
        switch (lookupMethod)
        {
            case LookupMethod.location:
                location = _location.myLocation;
                break;
            case LookupMethod.locationChapter:
                location = _location.myLocation + chapterDependency.name;
                break;
            case LookupMethod.customLocation:
                location = customLookup;
                break;
            case LookupMethod.locationSnapshot:
                location = _location.myLocation + snapshotDependency.name;
                break;
            default:
                break;
        }

        // A duplicate key keeps the first holder and logs. The second holder's OnDisable leaves
        // the first holder's entry in place.
        if (hotspotHolders.ContainsKey(location))
        {
            UnityEngine.Debug.Log("Hotspotholder appearing twice.", gameObject);
            return;
        }
        hotspotHolders.Add(location, this);
    }

    void OnDisable()
    {
        if (!hotspotHolders.ContainsValue(this))
        {
            return;
        }
        // The key is rebuilt exactly as in OnEnable, so chapterDependency, snapshotDependency and
        // customLookup must not change while the holder is enabled.
        switch (lookupMethod)
        {
            case LookupMethod.location:
                hotspotHolders.Remove(_location.myLocation);
                break;
            case LookupMethod.locationChapter:
                hotspotHolders.Remove(_location.myLocation + chapterDependency.name);
                break;
            case LookupMethod.customLocation:
                hotspotHolders.Remove(customLookup);
                break;
            case LookupMethod.locationSnapshot:
                hotspotHolders.Remove(_location.myLocation + snapshotDependency.name);
                break;
            default:
                break;
        }
    }
    public static Hotspot GetHotspot(int index, string location)
    {
        // With location "Hall" and current snapshot "Snow", "HallSnow" is tried first, then "Hall"
        // plus the chapter name, then "Hall"; no match gives null.
        string locationSnapshot = location + SnapshotManager.instance.currentSnapshot.name;
        string locationChapter = location + SnapshotManager.instance.currentSnapshotChapter.name;
        if (hotspotHolders.ContainsKey(locationSnapshot))
        {
            return hotspotHolders[locationSnapshot].GetHotspot(index);
        }
        if (hotspotHolders.ContainsKey(locationChapter))
        {
            return hotspotHolders[locationChapter].GetHotspot(index);
        }
        if (hotspotHolders.ContainsKey(location))
        {
            return hotspotHolders[location].GetHotspot(index);
        }

        return null;
    }

    public Hotspot GetHotspot(int index)
    {
        // Indices at or past the hotspot count give null.
        if (_hotspots.Length > index)
        {
            return _hotspots[index];
        }

        return null;
    }
}
