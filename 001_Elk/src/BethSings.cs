/*
 * Drives Beth's singing from audio cues. Vowel cues pick a face from the uh or ah list and pulse
 * the animator's Sing integer, continue cues change only the face, and stop relaxes her. Each late
 * location change posts the song event, and a snapshot change or destruction posts a stop event.
 * Cue and location handlers are attached only while enabled; the snapshot handler lives from Start
 * until OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BethSings : MonoBehaviour
{
    readonly GrabBag _directions = new GrabBag(4);

    public string[] uhFaces;
    public string[] ahFaces;

    NpcCharacter _beth;

    GrabBag _uhFaces;
    GrabBag _ahFaces;

    void Awake()
    {
        _beth = NpcCharacter.GetNpcCharacter("Beth");

        // Each bag is sized from its face array, and its Grab result indexes that same array, so
        // both arrays must be assigned before Awake runs.
        _uhFaces = new GrabBag(uhFaces.Length);
        _ahFaces = new GrabBag(ahFaces.Length);
    }

    void OnEnable()
    {
        Audio.OnCustomCue += HandleCustomCue;
        LocationManager.OnLocationChangeLate += StartSinging;
    }

    void OnDisable()
    {
        Audio.OnCustomCue -= HandleCustomCue;
        LocationManager.OnLocationChangeLate -= StartSinging;
    }

    void Start()
    {
        SnapshotManager.OnChangeSnapshot += EndSinging;
    }

    void OnDestroy()
    {
        SnapshotManager.OnChangeSnapshot -= EndSinging;
        // Posts the stop event directly because the snapshot handler has just been removed; the
        // argument is never read.
        EndSinging(null);
    }

    void HandleCustomCue(string cueName)
    {
        switch (cueName)
        {
            case "uh":
                var u = _uhFaces.Grab();
                StartCoroutine(SingCr(_directions.Grab()));
                _beth.SetExpression(uhFaces[u]);
                break;
            case "ah":
                var a = _ahFaces.Grab();
                StartCoroutine(SingCr(_directions.Grab()));
                _beth.SetExpression(ahFaces[a]);
                break;
            // Empty continue cues
            case "uh_continue":
                // Continue cues swap the face without starting a Sing pulse.
                _beth.SetExpression(uhFaces[_uhFaces.Grab()]);
                break;
            case "ah_continue":
                _beth.SetExpression(ahFaces[_ahFaces.Grab()]);
                break;
            case "stop":
                _beth.SetAnimationInt("Sing", 0);
                _beth.SetExpression(FacialExpressionType.singRelax.ToString());
                break;
        }
    }

    void StartSinging(string newLocation)
    {
        // Start music
        Audio.EventCallback("bravery_beth_music_and_vocals", gameObject);
    }

    void EndSinging(Snapshot snapshot)
    {
        Audio.Event("amb_and_ms_stop", gameObject, false);
    }

    /// <summary>
    /// Holds Sing at dir for two frames and then sets it back to 0; overlapping pulses each reset
    /// it when they finish.
    /// </summary>
    IEnumerator SingCr(int dir)
    {
        _beth.SetAnimationInt("Sing", dir);
        yield return null;
        yield return null;
        _beth.SetAnimationInt("Sing", 0);
    }
}
