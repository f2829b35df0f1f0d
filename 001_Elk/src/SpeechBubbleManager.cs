/*
 * Owns the normal and off-screen bubble views and passes every text, visibility and target call to
 * the view the current type selects. SetType switches the view, carries over the shared visibility
 * and anchor, and applies a text size chosen from the UI scale setting. Poke plays a short
 * rotation punch, used by SetVisible(true), by a change of target and by the dialogue UI. isReady
 * becomes true only after Start has set up both views, and the dialogue UI waits for it before
 * showing lines.
 */
using UnityEngine;
using DG.Tweening;

public class SpeechBubbleManager : MonoBehaviour
{
    public static SpeechBubbleManager instance;

    [Header( "References" )]
    public Canvas rootCanvas;
    public SpeechBubbleNormal normalBubble;
    public SpeechBubbleOffScreen offScreenBubble;

    private SpeechBubble _currentBubble;

    public SpeechBubbleType currentType { get; private set; }

    public SpeechBubbleAnchor currentTarget { get; private set; }

    public bool isReady { get; private set; }

    public bool isVisible { get; private set; }

    private SpeechBubbleAnchor _speechBubbleAnchor;

    private void Awake ()
    {
        instance = this;
    }

    private void Start ()
    {
        // Selects and hides the off-screen bubble, then does the same for the normal one, so both
        // start hidden and the normal bubble is current.
        SetType( SpeechBubbleType.offScreen );
        SetVisible( false );
        SetType( SpeechBubbleType.normal );
        SetVisible( false );
        isReady = true;
    }

    public void SetType( SpeechBubbleType type )
    {
        SpeechBubble newBubble = null;
        currentType = type;
        switch( currentType )
        {
            case SpeechBubbleType.normal:
                newBubble = normalBubble;
                // Normal and thought share one bubble, and the animator trigger switches its look.
                newBubble.SetTrigger( "normal" );
                break;
            case SpeechBubbleType.thougt:
                newBubble = normalBubble;
                newBubble.SetTrigger( "think" );
                break;
            case SpeechBubbleType.offScreen:
                newBubble = offScreenBubble;
                break;
        }

        if( _currentBubble != newBubble )
        {
            if( _currentBubble )
            {
                _currentBubble.SetVisible( false );
            }

            _currentBubble = newBubble;
            // The new view takes the shared visibility, so switching type neither shows a hidden
            // bubble nor hides a shown one.
            _currentBubble.SetVisible( isVisible );
        }

        // Gives the new view the current anchor, so it follows the same speaker.
        if( _speechBubbleAnchor )
        {
            _currentBubble.SetTarget( _speechBubbleAnchor );
        }

        // don't like this but WHATEVER i am very sleepy
        float size = textSize2;
        // The scale must equal 0, 1, 2, 3 or 4 exactly, and any other value keeps textSize2; with
        // the defaults, a scale of 3 gives 80.
        switch( SettingsManager.instance.UiScale )
        {
            case 0f:
                size = textSize0;
                break;
            case 1f:
                size = textSize1;
                break;
            case 2f:
                size = textSize2;
                break;
            case 3f:
                size = textSize3;
                break;
            case 4f:
                size = textSize4;
                break;
        }

        _currentBubble.SetSize( size );
    }

    public void SetTarget( SpeechBubbleAnchor newAnchor )
    {
        // Pokes only when the anchor changes, so repeated calls with the same anchor do not shake
        // the bubble.
        if( newAnchor != _speechBubbleAnchor )
        {
            Poke();
        }

        _speechBubbleAnchor = newAnchor;
        _currentBubble.SetTarget( _speechBubbleAnchor );
    }

    public void SetText( string text, int maxVisChars = int.MaxValue )
    {
        _currentBubble.SetText( text, maxVisChars );
    }

    public void SetVisible( bool doShow )
    {
        if( doShow )
        {
            Poke();
        }

        isVisible = doShow;
        _currentBubble.SetVisible( isVisible );
    }

    public void Poke()
    {
        // Completes any running tween first so punches do not stack, then punches the rotation by
        // 1 on z for 0.15 seconds.
        _currentBubble.transform.DOComplete();
        _currentBubble.transform.DOPunchRotation( new Vector3( 0, 0, 1 ), 0.15f, 10, 1f );
    }

    private void Update()
    {
    }

    /// <summary>
    /// Font sizes for UI scales 0 to 4.
    /// </summary>
    public float textSize0 = 60.0f;
    public float textSize1 = 70.0f;
    public float textSize2 = 75.0f;
    public float textSize3 = 80.0f;
    public float textSize4 = 90.0f;
}
