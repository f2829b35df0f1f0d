/*
 * Keeps a speech bubble beside its anchor's on-screen position on each update. It flips the bubble
 * to hang below the anchor when it would rise past the top of the visible 16:9 area, and mirrors
 * it horizontally for right-side anchor corners.
 */
using UnityEngine;

public class SpeechBubbleNormal : SpeechBubble
{
    protected override void UpdatePosition()
    {
        if (_currentAnchor)
        {
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, _currentAnchor.transform.position);

            var scale = _rootCanvas.transform.localScale.y;

            var bandHeight = Screen.width / 1.777777777777777f;
            float screenTop;
            float screenBottom;
            // On screens taller than 16:9, the visible area is a centred band of height
            // width×9/16; e.g. 1920×1440 gives a 1080 band with top 1260 and bottom 180. Otherwise
            // the full height is used.
            if ((float) Screen.height / Screen.width > 9f / 16f)
            {
                float halfBandHeight = bandHeight / 2f;
                screenTop = halfBandHeight + Screen.height / 2f;
                screenBottom = -halfBandHeight + Screen.height / 2f;
            }
            else
            {
                screenTop = Screen.height;
                screenBottom = 0;
            }

            bool shouldInvert = screenPoint.y / scale + _rectTransform.sizeDelta.y > screenTop / scale;
            // When flipped, the offset turns negative if the bubble's lower extent would fall
            // below the band bottom, and subtracting it raises the bubble by that amount.
            float yOffset = shouldInvert
                ? Mathf.Min(0,
                    screenPoint.y - _rectTransform.sizeDelta.y * (1 - _rectTransform.pivot.y) * scale - screenBottom)
                : 0;

            _rectTransform.localScale = new Vector3(
                _currentAnchor.corner.isRight ? -1 : 1,
                shouldInvert ? -1 : 1,
                1);
            // The child gets the same scale, so its net scale is 1 and its contents stay upright
            // and unmirrored.
            _rectTransform.GetChild(0).localScale = new Vector3(
                _currentAnchor.corner.isRight ? -1 : 1,
                shouldInvert ? -1 : 1,
                1);

            // Screen pixels are divided by the canvas's lossy scale to get canvas units.
            _rectTransform.anchoredPosition = new Vector2(
                screenPoint.x / _rootCanvas.transform.lossyScale.x,
                (screenPoint.y - yOffset) / _rootCanvas.transform.lossyScale.y);
        }
    }

    public override void SetTarget(SpeechBubbleAnchor newAnchor)
    {
        _currentAnchor = newAnchor;
    }
}
