/*
 * Each React stops music and posts the next audioEvents entry, wrapping 0, 1, 2, 0 for three
 * entries.
 */
using UnityEngine;

public class Jukebox : Reactor
{
    public string[] audioEvents;

    int _count;

    public override Coroutine React(string signal)
    {
        Audio.Event("ms_stop");
        Audio.Event(audioEvents[_count]);
        _count = ++_count % audioEvents.Length;

        return null;
    }
}
