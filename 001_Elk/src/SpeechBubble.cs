/*
 * Base for the speech bubble views. It caches its components in Awake, sets the text and the
 * visible-character count, and repositions itself every frame through UpdatePosition, which
 * subclasses override along with SetTarget. Visibility is switched on the bubble's own Canvas, so
 * the object stays active and keeps updating while hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class SpeechBubble : MonoBehaviour
{
    protected TextMeshProUGUI _text;
    protected RectTransform _rectTransform;
    protected Animator _animator;
    protected SpeechBubbleAnchor _currentAnchor;
    protected Canvas _rootCanvas;
    protected Canvas _canvas;
    protected HorizontalLayoutGroup _horizontalLayoutGroup;

    public abstract void SetTarget( SpeechBubbleAnchor newAnchor );

    private void Awake ()
    {
        _rectTransform = GetComponent<RectTransform>();
        _animator = GetComponent<Animator>();
        // Searches from the parent upward, so the bubble's own Canvas is not picked.
        _rootCanvas = transform.parent.GetComponentInParent<Canvas>();
        _canvas = GetComponent<Canvas>();
        _text = GetComponentInChildren<TextMeshProUGUI>();
        _horizontalLayoutGroup = GetComponent<HorizontalLayoutGroup>();
    }

    public void SetTrigger( string animation )
    {
        if( _animator )
        {
            _animator.SetTrigger( animation );
        }
    }

    public void SetText( string text, int maxVisChars = int.MaxValue )
    {
        _text.text = text;
        // Only the first maxVisChars characters are drawn; DoRunLine raises this number one at a
        // time to type the line.
        _text.maxVisibleCharacters = maxVisChars;

        // Rebuilds mesh and layout immediately, so UpdatePosition places the bubble by its new
        // size in the same frame.
        _text.ForceMeshUpdate();
        LayoutRebuilder.ForceRebuildLayoutImmediate( transform as RectTransform );
        UpdatePosition();
    }

    void LateUpdate()
    {
        UpdatePosition();
    }

    protected virtual void UpdatePosition()
    {
    }

    public void SetVisible( bool doShow )
    {
        _canvas.enabled = doShow;
    }

    public void SetSize( float size )
    {
        _text.fontSize = size;
    }

}
