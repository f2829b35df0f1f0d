/*
 * Posts audio events on this GameObject: one when enabled and one when disabled, which defaults to
 * stop_all_short. Animation events can also post the fixed animationEvent or any event they name.
 */
using UnityEngine;

public class SpotAudio : MonoBehaviour
{
    public string enableEvent;
    public string disableEvent = "stop_all_short";
    public string animationEvent;

    void OnEnable()
    {
        Audio.Event(enableEvent, gameObject, false);
    }

    void OnDisable()
    {
        Audio.Event(disableEvent, gameObject, false);
    }

    public void AnimationAudioEvent()
    {
        Audio.Event(animationEvent, gameObject, false);
    }
    
    public void AnimationAudioEventCustomString(string eventName)
    {
        Audio.Event(eventName, gameObject, false);
    }
}
