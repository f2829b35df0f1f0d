/*
 * Pops a UI bubble in from zero scale after a delay, playing an audio event for the pop. It scales
 * the bubble up while the pointer hovers and back to 1 on exit, each with its own audio event.
 * Click opens the hyperlink URL.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class EndTitleSpeechBubble : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public float hoverScale = 1.05f;

    public float delay;
    public float animationTime;
    
    public Ease ease;

    public string hyperlink;

    public string audioEventPop;
    public string audioEventPointerEnter;
    public string audioEventPointerExit;
    
    private IEnumerator Start()
    {
        // Zero scale hides the bubble during the delay, and the pop tween then grows it to full
        // size.
        transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(delay);
        Audio.Event(audioEventPop);
        transform.DOScale(1, animationTime).SetEase(ease);
    }
    
    public void Click() {
        Application.OpenURL (hyperlink);
    }
    
    public void OnPointerEnter(PointerEventData eventData) {
        Audio.Event(audioEventPointerEnter);
        // Hover and exit tweens use a fixed 0.2 second OutBack ease, independent of animationTime
        // and ease.
        transform.DOScale(hoverScale, 0.2f).SetEase(Ease.OutBack);
    }
    
    public void OnPointerExit(PointerEventData eventData) {
        Audio.Event(audioEventPointerExit);
        transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
    }
}
