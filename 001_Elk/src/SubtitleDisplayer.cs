using System;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows timed subtitle lines for a voice clip or video. The text of a line is the localized line
/// of the dialogue node with that name (as DialogueToText does), or the text itself when there is
/// no such node.
/// </summary>
public class SubtitleDisplayer : MonoBehaviour
{
    [Serializable]
    public class Subtitle
    {
        public float startTime;
        public float endTime;
        public string line;
    }

    public Subtitle[] subtitles;
    public TMP_Text text;

    /// <summary>
    /// Each frame shows the line whose interval [startTime, endTime) holds getPlaybackTime(), and no
    /// text between lines. Ends, clearing the text, once the time has passed the last endTime.
    /// Calling it again restarts with the new clock.
    /// </summary>
    public void PlaySubtitles(Func<float> getPlaybackTime)
    {
        StopAllCoroutines();
        StartCoroutine(PlaySubtitlesCr(getPlaybackTime));
    }

    IEnumerator PlaySubtitlesCr(Func<float> getPlaybackTime)
    {
        float lastEndTime = 0;
        foreach (Subtitle subtitle in subtitles)
        {
            lastEndTime = Mathf.Max(lastEndTime, subtitle.endTime);
        }

        Subtitle shown = null;
        text.text = "";

        while (true)
        {
            float time = getPlaybackTime();
            if (time >= lastEndTime) break;

            Subtitle current = Array.Find(subtitles, s => time >= s.startTime && time < s.endTime);
            if (current != shown)
            {
                shown = current;
                text.text = current != null ? GetText(current.line) : "";
            }

            yield return null;
        }

        text.text = "";
    }

    static string GetText(string line)
    {
        var dialogueRunner = DialogueElk.instance ? DialogueElk.instance.dialogueRunner : null;
        if (dialogueRunner && dialogueRunner.NodeExists(line))
        {
            return DialogueElk.instance.GetLineFromNodeName(line);
        }

        return line;
    }
}
