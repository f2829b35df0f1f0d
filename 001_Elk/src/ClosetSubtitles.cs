/*
 * Exposes a Yarn command that starts a voiced audio event and drives subtitles from that event's
 * live play position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;

public class ClosetSubtitles : MonoBehaviour
{
    public SubtitleDisplayer subtitleDisplayer;

    [YarnCommand("Play")]
    public void Play()
    {
        StartCoroutine(PlayCr());
    }

    private IEnumerator PlayCr()
    {
        uint playingId = Audio.EventCallback("closet_talk_discussion_on_elk");
        // Passes a function rather than a value, so each call reads the event's current play
        // position.
        subtitleDisplayer.PlaySubtitles(()=> { return Audio.GetEventPlayPosition(playingId); } );
        yield return null;
    }
}
