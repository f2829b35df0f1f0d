/*
 * Spawns footprint objects under the exploration scene and keeps them in one static list that all
 * spawners share. The list is capped, dropping the oldest print first, and is emptied on a
 * location change or an early snapshot change.
 */
using System.Collections.Generic;
using UnityEngine;

public class FootstepSpawner : MonoBehaviour
{
    static readonly int MAX_FOOTSTEP_COUNT = 300;
    /// <summary>
    /// Ordered oldest first, because new prints are appended.
    /// </summary>
    static List<Footstep> _footsteps = new List<Footstep>();

    public GameObject prefab;

    void OnEnable()
    {
        SnapshotManager.OnEarlyChangeSnapshot += HandleSnapshotChange;
        LocationManager.OnLocationChange += HandleLocationChange;
    }
    void OnDisable()
    {
        SnapshotManager.OnEarlyChangeSnapshot -= HandleSnapshotChange;
        LocationManager.OnLocationChange -= HandleLocationChange;
    }

    public void Spawn()
    {
        Footstep fs = Instantiate(prefab, transform.position, Quaternion.identity, ExplorationScene.instance.transform).GetComponent<Footstep>();

        _footsteps.Add(fs);

        // Adding the 301st print destroys the oldest, so 300 stay alive.
        if (_footsteps.Count > MAX_FOOTSTEP_COUNT)
        {
            Destroy(_footsteps[0].gameObject);
            _footsteps.RemoveAt(0);
        }
    }

    void HandleSnapshotChange(Snapshot snapshot)
    {
        Clear();
    }

    void HandleLocationChange(string newLocation)
    {
        Clear();
    }

    void Clear()
    {
        foreach (Footstep fs in _footsteps)
        {
            // Skips entries that Unity reports as already destroyed.
            if (fs)
            {
                Destroy(fs.gameObject);
            }
        }

        _footsteps.Clear();
    }
}
