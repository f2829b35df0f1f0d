/*
 * Animates MrBo's singing from audio custom cues. Vowel cues pick a face from the uh or ah list
 * and pulse the animator's Sing integer for two frames, continue cues change only the face, and
 * brth sets Sing to 0 with a relaxed face. Every late location change posts the song event,
 * ignoring the location name. Handlers are attached only while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MrBoSings : MonoBehaviour
{
    readonly GrabBag _directions = new GrabBag(4);

    public string[] uhFaces;
    public string[] ahFaces;

    NpcCharacter _mrBo;

    GrabBag _uhFaces;
    GrabBag _ahFaces;

    void Awake()
    {
        _mrBo = NpcCharacter.GetNpcCharacter("MrBo");

        // Bags are sized from their face arrays so that a Grab result can index the matching
        // array.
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

    void HandleCustomCue(string cueName)
    {
        switch (cueName)
        {
            case "uh":
                var u = _uhFaces.Grab();
                StartCoroutine(SingCr(_directions.Grab()));
                _mrBo.SetExpression(uhFaces[u]);
                break;
            case "ah":
                var a = _ahFaces.Grab();
                StartCoroutine(SingCr(_directions.Grab()));
                _mrBo.SetExpression(ahFaces[a]);
                break;
            // eh shares the uh faces and bag, and oh shares the ah ones, so all four vowels draw
            // from two pools.
            case "eh":
                var e = _uhFaces.Grab();
                StartCoroutine(SingCr(_directions.Grab()));
                _mrBo.SetExpression(uhFaces[e]);
                break;
            case "oh":
                var o = _ahFaces.Grab();
                StartCoroutine(SingCr(_directions.Grab()));
                _mrBo.SetExpression(ahFaces[o]);
                break;
            // Empty continue cues
            case "uh_cont":
                _mrBo.SetExpression(uhFaces[_uhFaces.Grab()]);
                break;
            case "ah_cont":
                _mrBo.SetExpression(ahFaces[_ahFaces.Grab()]);
                break;
            case "eh_cont":
                _mrBo.SetExpression(uhFaces[_uhFaces.Grab()]);
                break;
            case "oh_cont":
                _mrBo.SetExpression(ahFaces[_ahFaces.Grab()]);
                break;
            // The breath cue clears any Sing value and shows singRelax.
            case "brth":
                _mrBo.SetAnimationInt("Sing", 0);
                _mrBo.SetExpression(FacialExpressionType.singRelax.ToString());
                break;
        }
    }

    void StartSinging(string newLocation)
    {
        // Start music
        Audio.EventCallback("MrBosSong");
    }

    /// <summary>
    /// Holds Sing at dir for two frames, then resets it to 0.
    /// </summary>
    IEnumerator SingCr(int dir)
    {
        _mrBo.SetAnimationInt("Sing", dir);
        yield return null;
        yield return null;
        _mrBo.SetAnimationInt("Sing", 0);
    }
}
