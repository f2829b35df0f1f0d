/*
 * Shows a poster canvas when the object is interacted with, and hides it again on a button press.
 * Interact takes the dialogue lock, pops the canvas in with a punch tween and starts InteractCr.
 * InteractCr waits for player 0's "A" press, then unlocks, fades the underlay out and shrinks the
 * canvas to zero before disabling it.
 */
using System.Collections;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class PosterI : MonoBehaviour, IInteractable
{
    public Canvas posterCanvas;
    public Image underlayImage;
    public string openAudioEvent;
    public string closeAudioEvent;
    public float punchScale = 0.1f;
    public float punchTime = 0.2f;
    public float hideTime = 0.3f;
    public Ease hideEase = Ease.InBack;

    public IInteractable Interact(DialogueAgent initiatingAgent)
    {
        // Stopping the earlier wait and killing running tweens without completing them lets a
        // second Interact restart cleanly from full scale, with no pending hide callback left to
        // disable the canvas.
        StopAllCoroutines();

        posterCanvas.transform.DOKill(complete: false);

        LockManager.SetLock(this, LockManager.LockType.dialogue);
        posterCanvas.enabled = true;
        posterCanvas.transform.localScale = Vector3.one;

        posterCanvas.transform.DOPunchScale(punchScale * Vector3.one, punchTime);

        if (underlayImage)
        {
            underlayImage.DOFade(0.5f, 0.2f);
        }

        Audio.Event(openAudioEvent);

        StartCoroutine(InteractCr());
        return this;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    private IEnumerator InteractCr()
    {
        // One frame passes before polling, so a button-down from the current frame cannot close
        // the poster at once.
        yield return null;

        yield return new WaitUntil(() => ReInput.players.GetPlayer(0).GetButtonDown("A"));

        Audio.Event(closeAudioEvent);
        LockManager.Unlock(this);

        if (underlayImage)
        {
            underlayImage.DOFade(0f, 0.2f);
        }

        posterCanvas.transform.DOScale(0, hideTime).SetEase(hideEase).OnComplete(() =>
        {
            posterCanvas.enabled = false;
        });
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
