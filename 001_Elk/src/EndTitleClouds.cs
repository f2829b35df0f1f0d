/*
 * Moves this UI element once, on start, from its current anchored position by moveDistance over
 * animationTime, eased by animationCurve.
 */
using DG.Tweening;
using UnityEngine;

public class EndTitleClouds : MonoBehaviour
{
    public float animationTime;
    public Vector2 moveDistance;
    public AnimationCurve animationCurve;
    
    private void Start()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + moveDistance, animationTime).SetEase(animationCurve);
    }
}
