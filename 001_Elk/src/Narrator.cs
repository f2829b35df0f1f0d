/*
 * Shows one line of narration on its canvas under a full lock and waits for the player's A button
 * before hiding it. Stop cancels a narration midway and releases the same lock.
 */
using System.Collections;

using TMPro;

using UnityEngine;

public class Narrator : MonoBehaviour
{
    public static Narrator instance;

    [Header("References")]
    public TextMeshProUGUI text;
    public Canvas canvas;

    void Awake()
    {
        instance = this;
    }

    public void Stop()
    {
        StopAllCoroutines();
        canvas.enabled = false;
        LockManager.Unlock(this);
    }

    public Coroutine NarrateNode(string narrationNode)
    {
        return Narrate(DialogueElk.instance.GetLineFromNodeName(narrationNode));
    }

    public Coroutine Narrate(string narration)
    {
        return StartCoroutine(NarrateCr(narration));
    }

    IEnumerator NarrateCr(string narration)
    {
        LockManager.SetLock(this, LockManager.LockType.fullLock);
        canvas.enabled = true;

        // An empty string keeps whatever text the label already shows.
        if (narration != "")
        {
            text.text = narration.Replace('_', ' ');
        }

        Audio.Event("dialogue_enter");
        Audio.Event("talking_on");
        Audio.Event("dialogue_next");

        // Skips a frame, so a press in the frame that started the narration does not dismiss it.
        yield return null;

        yield return new WaitUntil(() => Rewired.ReInput.players.GetPlayer(0).GetButtonDown("A"));

        Audio.Event("dialogue_exit");
        Audio.Event("talking_off");
        canvas.enabled = false;
        LockManager.Unlock(this);
    }
}
