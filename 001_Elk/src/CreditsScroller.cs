/*
 * Scrolls its RectTransform upward from anchored position zero. It stops once it has travelled
 * past the root rectangle's height plus its own scaled height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class CreditsScroller : MonoBehaviour
{
    public float scrollSpeed;
    public RectTransform rootRectTransform;
    private RectTransform _rectTransform;

    private void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
        _rectTransform.anchoredPosition = new Vector2(0, 0);
    }
    public Coroutine Scroll()
    {
        return StartCoroutine(ScrollCr());
    }

    private IEnumerator ScrollCr()
    {
        _rectTransform.anchoredPosition = new Vector2(0, 0);
        // Example: a root height of 1080 and an own height of 2000 at scale 1 stop at y = 3080,
        // which takes about 31 seconds at scrollSpeed 100. With a scrollSpeed of zero the loop
        // never ends.
        while (_rectTransform.anchoredPosition.y < rootRectTransform.rect.size.y+_rectTransform.rect.size.y*_rectTransform.localScale.y)
        {
            _rectTransform.anchoredPosition += Vector2.up * scrollSpeed * Time.deltaTime;
            yield return null;
        }
    }
}
