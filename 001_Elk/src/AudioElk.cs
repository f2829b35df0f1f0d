/*
 * Exposes Audio.Event and Audio.EventCallback to Yarn dialogue scripts as the commands Event and
 * EventCallback.
 */
using UnityEngine;
using Yarn.Unity;

public class AudioElk : MonoBehaviour
{
    [YarnCommand("Event")]
    public void Event(string eventName)
    {
        Audio.Event(eventName);
    }
    
    [YarnCommand("EventCallback")]
    public uint EventCallback(string eventName)
    {
        return Audio.EventCallback(eventName);
    }
}
