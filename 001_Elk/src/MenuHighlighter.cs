/*
 * Each frame, moves and resizes a highlight rectangle to follow the UI element selected in the
 * EventSystem. A HighlightObject on the selection or its children is used as the target when there
 * is one. With nothing selected, the highlight shrinks vertically.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using DG.Tweening;

public class MenuHighlighter : MonoBehaviour
{
    public float lerp;
    public Vector2 extraSize;
    public Vector2 offSet;

    RectTransform _rectTransform;
    bool _activeLastFrame;


    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject)
        {
            // GetComponentInChildren also checks the selected object itself, not only its
            // children.
            HighlightObject highlightedThing = EventSystem.current.currentSelectedGameObject.GetComponentInChildren<HighlightObject>();
            RectTransform rectTrans;

            if (highlightedThing)
            {
                rectTrans = highlightedThing.GetComponent<RectTransform>();
            }
            else
            {
                rectTrans = EventSystem.current.currentSelectedGameObject.GetComponent<RectTransform>();
            }

            // On the first frame after a frame with no selection, the position snaps to the target
            // (factor 1) rather than sliding from where it collapsed. The size still eases in with
            // the field's lerp factor.
            float lerp = _activeLastFrame ? this.lerp : 1;
            _rectTransform.position = Vector2.Lerp(_rectTransform.position, rectTrans.position + (Vector3)offSet, lerp);
            _rectTransform.sizeDelta = Vector2.Lerp(_rectTransform.sizeDelta, rectTrans.rect.size + extraSize, this.lerp);
            _activeLastFrame = true;
        }
        else
        {
            // Only the height eases toward zero, while the width and position stay. For example,
            // lerp 0.2 removes 20% of the remaining height each frame.
            _rectTransform.sizeDelta = Vector2.Lerp(_rectTransform.sizeDelta, new Vector2(_rectTransform.sizeDelta.x, 0), lerp);
            _activeLastFrame = false;
        }
    }
}
