/*
 * Forwards an animation event's string argument to Audio.Event as the event name.
 */
using UnityEngine;

public class AnimationEvent2Audio : MonoBehaviour
{
    public void AudioEvent(string eventName)
    {
        Audio.Event(eventName);
    }
}
