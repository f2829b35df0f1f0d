/*
 * Shows the current speaker's line in a fixed off-screen bubble instead of one placed over a
 * character. SetTarget ignores the anchor passed in and picks the SpeechBubbleOffScreenAnchor
 * registered for the current speaker's name. For human speakers it sets the head camera's
 * character and look direction, and it then clears the text and moves the face image to the
 * anchor's side. Each update then copies that anchor's rect layout onto this bubble.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeechBubbleOffScreen : SpeechBubble
{
    public RectTransform faceImageTransform;

    protected override void UpdatePosition()
    {
        if (_currentAnchor && _currentAnchor.rectTransform)
        {
            _rectTransform.sizeDelta = _currentAnchor.rectTransform.sizeDelta;
            _rectTransform.anchoredPosition = _currentAnchor.rectTransform.anchoredPosition;
            _rectTransform.anchorMax = _currentAnchor.rectTransform.anchorMax;
            _rectTransform.anchorMin = _currentAnchor.rectTransform.anchorMin;
            _rectTransform.pivot = _currentAnchor.rectTransform.pivot;
            _rectTransform.localScale = _currentAnchor.rectTransform.localScale;
            _rectTransform.rotation = _currentAnchor.rectTransform.rotation;
            // The child's scale is reset so that no mirroring remains on the contents.
            _rectTransform.GetChild(0).localScale = new Vector3(1, 1, 1);
        }
    }

    public override void SetTarget(SpeechBubbleAnchor newAnchor)
    {
        if (!DialogueAgent.currentSpeaker)
        {
            return;
        }

        _currentAnchor = SpeechBubbleOffScreenAnchor.GetBubbleForCharacter(DialogueAgent.currentSpeaker.name);

        if (!_currentAnchor)
        {
            return;
        }

        var anchorOffscreen = (SpeechBubbleOffScreenAnchor) _currentAnchor;
        
        string lookDirectionString;
        if (anchorOffscreen.overrideDirection)
        {
            lookDirectionString = anchorOffscreen.lookDirection.ToString();
        }
        else
        {
            // Without an override, a right-aligned bubble uses "fl" and a left-aligned one uses
            // "fr".
            lookDirectionString = anchorOffscreen.isRightAligned ? "fl" : "fr";
        }

        if (DialogueAgent.currentSpeaker is HumanDialogueAgent humanAgent)
        {
            HeadCamera.instance.SetCharacter(humanAgent.character, lookDirectionString);
        }

        _rectTransform.GetChild(0).localScale = new Vector3(1, 1, 1);

        SetText("", int.MaxValue);
        SetSide(anchorOffscreen.isRightAligned);
    }

    private void SetSide(bool doRightAlign)
    {
        faceImageTransform.anchorMin = new Vector2(doRightAlign ? 1 : 0, 0.5f);
        faceImageTransform.anchorMax = new Vector2(doRightAlign ? 1 : 0, 0.5f);
        faceImageTransform.pivot = new Vector2(doRightAlign ? 1 : 0, 0.5f);

        // The face image keeps the size of its x offset but points inward from the chosen edge:
        // negative from the right edge, positive from the left.
        faceImageTransform.anchoredPosition = new Vector2((doRightAlign ? -1 : 1) * Mathf.Abs(faceImageTransform.anchoredPosition.x), faceImageTransform.anchoredPosition.y);

        // The larger padding is moved to the face's side by swapping left and right when it sits
        // opposite. E.g. left 20 and right 120 with left alignment becomes left 120 and right 20,
        // while an existing left 120 stays.
        if (doRightAlign == (_horizontalLayoutGroup.padding.right < _horizontalLayoutGroup.padding.left))
        {
            _horizontalLayoutGroup.padding = new RectOffset(_horizontalLayoutGroup.padding.right,
                _horizontalLayoutGroup.padding.left,
                _horizontalLayoutGroup.padding.top, _horizontalLayoutGroup.padding.bottom);
        }
    }
}
