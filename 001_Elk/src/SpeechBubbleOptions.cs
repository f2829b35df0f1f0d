/*
 * Moves the dialogue options panel every frame to the current player character's speech bubble
 * anchor. The panel is mirrored for right-side corners and flipped below the anchor when its
 * height would pass the screen top.
 */
using UnityEngine;

public class SpeechBubbleOptions : MonoBehaviour
{
    private RectTransform _rectTransform;
    private Canvas _rootCanvas;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        // The search starts at the parent, so a Canvas on this object itself is not picked.
        _rootCanvas = transform.parent.GetComponentInParent<Canvas>();
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the panel follows the anchor's position for the
    /// current frame.
    /// </summary>
    private void LateUpdate()
    {
        var anchor = PlayerCharacterManager.instance.currentPlayerCharacter.dialogueAgent.speechBubbleAnchor;

        if (anchor)
        {
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, anchor.transform.position);

            // Unlike SpeechBubbleNormal, the full Screen.height is the limit here, and no offset
            // is applied when the panel is flipped.
            bool shouldInvert = screenPoint.y / _rootCanvas.transform.localScale.y + _rectTransform.sizeDelta.y > Screen.height / _rootCanvas.transform.localScale.y;
            _rectTransform.localScale = new Vector3(
                anchor.corner.isRight ? -1 : 1,
                shouldInvert ? -1 : 1, 
                1);
            _rectTransform.GetChild(0).localScale = new Vector3(
                anchor.corner.isRight ? -1 : 1,
                shouldInvert ? -1 : 1,
                1);
        
            _rectTransform.anchoredPosition = new Vector2(
                screenPoint.x / _rootCanvas.transform.lossyScale.x, 
                screenPoint.y / _rootCanvas.transform.lossyScale.y);
        }
        
    }
}
