/*
 * Marks where a bubble attaches and records which corner of its parent it sits in, taken from the
 * sign of its starting local position; a coordinate of zero counts as left or down.
 */
using UnityEngine;
using System;

public class SpeechBubbleAnchor : MonoBehaviour
{
    public RectTransform rectTransform { get; protected set; }
    [Serializable]
    public class Corner
    {
        public bool isRight;
        public bool isUp;
    }

    public Corner corner { get; protected set; }

    private void Awake ()
    {
        rectTransform = GetComponent<RectTransform>();
        corner = new Corner() { isRight = transform.localPosition.x > 0,
                                isUp = transform.localPosition.y > 0 };
    }

    public void SetSide( bool isRight )
    {
        corner.isRight = isRight;
        // Moves x to the chosen side and keeps its distance, so x -30 with SetSide(true) becomes
        // 30.
        transform.localPosition = new Vector3( ( corner.isRight ? 1 : -1 ) *
            Mathf.Abs( transform.localPosition.x ), transform.localPosition.y,
            transform.localPosition.z );
    }

    public void SetUpDown( bool isUp )
    {
    }
}
