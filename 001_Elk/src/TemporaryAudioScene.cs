/*
 * Plays a voiced audio event with subtitles after fading out a black overlay, then advances to the
 * next snapshot once the audio reports its exit cue.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class TemporaryAudioScene : MonoBehaviour
{
    [Header("Properties")]
    public float clipLength = 21f;
    public float waitBeforeAudio;
    public float waitBeforeEnableText;
    
    public float fadeAfterAudio;

    public SpriteRenderer overlaySprite;

    [Header("References")]
    public SubtitleDisplayer subtitleDisplayer;

    private IEnumerator Start()
    {
        overlaySprite.enabled = true;
        overlaySprite.color = Color.black;
        // Waits for the screen transition to finish before revealing the scene. The overlay fade
        // takes the same waitBeforeAudio time as the wait that follows it.
        yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyTransparent);
        overlaySprite.DOFade(0, waitBeforeAudio);
        yield return new WaitForSeconds(waitBeforeAudio);
        uint playingId = Audio.EventCallback("startscreen_robin");
        subtitleDisplayer.PlaySubtitles(()=> { return Audio.GetEventPlayPosition(playingId); } );
        yield return new WaitForSeconds(waitBeforeEnableText);

        yield return null;

        // Proceeds only when the audio wrapper's latestExitCue matches this event's playing id,
        // then pauses 0.1 seconds.
        yield return new WaitUntil(() => Audio.latestExitCue == playingId);
        yield return new WaitForSeconds(0.1f);
        SnapshotManager.instance.NextSnapshot();
    }
}
