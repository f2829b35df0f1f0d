/*
 * Makes an interactable gramophone. Each interaction plays its sound and music events, runs the
 * handle animation for handleAnimateTime and resets a playback timer. Update turns the record
 * animation and music object on while that timer is positive, and turns them off with a stop event
 * once it runs out.
 */
using System.Collections;
using UnityEngine;

public class GramophoneI : MonoBehaviour, IInteractable
{
    public Animator handleAnimator;
    public Animator recordAnimator;
    public Animator musicAnimator;

    public float playtimeAddedPerInteraction;
    public float handleAnimateTime;
    public float speedLerp;

    public string audioEvent;
    public string musicEvent;
    public string musicStateGroup;
    public string musicState;

    float _playtimeLeft;
    bool _isPlaying;
    float _speed;

    void Start()
    {
        // Everything stays idle until the first interaction sets a playtime.
        handleAnimator.enabled = false;
        recordAnimator.enabled = false;
        musicAnimator.gameObject.SetActive(false);
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    void Update()
    {
        if (_playtimeLeft > 0 && !_isPlaying)
        {
            _isPlaying = true;
            recordAnimator.enabled = true;
            musicAnimator.gameObject.SetActive(true);
        }
        else if (_playtimeLeft <= 0 && _isPlaying)
        {
            // The stop event is sent once, on the frame playback flips from playing to idle.
            _isPlaying = false;
            recordAnimator.enabled = false;
            musicAnimator.gameObject.SetActive(false);
            Audio.Event("stop_all_short", gameObject, false);
        }

        if (_isPlaying)
        {
            _playtimeLeft -= Time.deltaTime;
            // Closes the fraction speedLerp of the remaining gap each frame; for example, 0.1
            // takes _speed from 0 to 0.1, then to 0.19.
            _speed = Mathf.Lerp(_speed, 1, speedLerp);
        }
        else
        {
            _speed = Mathf.Lerp(_speed, 0, speedLerp);
        }
    }

    public IInteractable Interact(DialogueAgent initiatingAgent)
    {
        // Cancels a pending PlayCr so an earlier run cannot disable the handle mid-animation; the
        // timer is set rather than added to.
        StopAllCoroutines();
        StartCoroutine(PlayCr());
        return this;
    }

    IEnumerator PlayCr()
    {
        Audio.Event(audioEvent, gameObject, false);
        Audio.State(musicStateGroup, musicState);
        Audio.Event(musicEvent, gameObject, false);
        handleAnimator.enabled = true;
        _playtimeLeft = playtimeAddedPerInteraction;

        yield return new WaitForSeconds(handleAnimateTime);

        handleAnimator.enabled = false;
    }

    public LookAt GetLookAt()
    {
        return GetComponentInChildren<LookAt>();
    }

    public bool GetIsInteractable()
    {
        return true;
    }
}
