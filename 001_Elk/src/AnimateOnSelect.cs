/*
 * Slides a UI element to an offset and fades its CanvasGroup in when this object gains UI
 * selection, then tweens both back to zero when it loses selection. Every tween uses
 * SetUpdate(true), so it runs on unscaled time and still plays while Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class AnimateOnSelect : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public float moveY;
    public float moveX = 35;
    public RectTransform movimate;
    public CanvasGroup alphamate;

    void Start()
    {
        // An object that is already selected before Start gets no OnSelect event, so the select
        // animation is started here by hand.
        if (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject == gameObject)
        {
            OnSelect(new BaseEventData(EventSystem.current));
        }
    }
    public void OnSelect(BaseEventData eventData)
    {
        // Killing the running tweens first stops a half-finished deselect tween from pulling
        // against the new one.
        movimate.DOKill();
        movimate.DOAnchorPosX(moveX, 0.2f).SetUpdate(true);
        movimate.DOAnchorPosY(moveY, 0.2f).SetUpdate(true);
        if (alphamate)
        {
            alphamate.DOKill();
            alphamate.DOFade(1f, 0.2f).SetUpdate(true);
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        movimate.DOKill();
        movimate.DOAnchorPosX(0f, 0.2f).SetUpdate(true);
        movimate.DOAnchorPosY(0f, 0.2f).SetUpdate(true);
        if (alphamate)
        {
            alphamate.DOKill();
            alphamate.DOFade(0f, 0.2f).SetUpdate(true);
        }
    }
}
