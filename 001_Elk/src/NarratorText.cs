/*
 * Jitters a UI element by snapping its anchored position to a random point within moveAmount of
 * the anchor every moveTime seconds.
 */
using UnityEngine;

public class NarratorText : MonoBehaviour
{
    RectTransform _rectTransform;

    public float moveAmount = 30;
    public float moveTime = 0.2f;
    float _lastMoveTime;

    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        if(Time.time - _lastMoveTime > moveTime)
        {
            _rectTransform.anchoredPosition = Random.insideUnitCircle * moveAmount;
            _lastMoveTime = Time.time;
        }
    }
}
