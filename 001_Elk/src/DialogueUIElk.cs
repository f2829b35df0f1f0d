/*
 * Presents Yarn dialogue. RunLine cleans each line and AnalyzeLine strips speaker, expression and
 * bubble markup from it; the DoRunLine coroutine then types the remaining text into the speech
 * bubble and calls onComplete when the player continues. Options fill a fixed set of buttons and
 * wait until SetOption reports a choice; commands are split into a name and an argument and waited
 * on before Yarn resumes. The fields _doNext, _spitOutNextLine, _autoTimer and _cameraWait carry
 * state from line to line and are changed by Next, the Yarn timer commands and script commands.
 * DialogueStarted and DialogueComplete lock world input, switch cameras and reset per-conversation
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;
using Yarn;
using Elk;
using Rewired;

public class DialogueUIElk : DialogueUIBehaviour
{
    public static DialogueUIElk instance;

    /// <summary>
    /// Initialised with an empty delegate so it can be raised without checking for subscribers;
    /// DoRunLine raises it once for each shown line that is not a narrator line.
    /// </summary>
    public static event Action<Line> OnRunNonEmptyLine = delegate {};
    public static event Action OnRunEmptyLine = delegate {};

    /// <summary>
    /// A value of zero or less skips typing and shows each line in full.
    /// </summary>
    [Tooltip( "How quickly to show the text, in seconds per character" )]
    public float textSpeed = 0.025f;
    public SpeechBubbleManager speechBubbleManager;
    public GameObject continuePrompt;

    /// <summary>
    /// Holds Yarn's selection callback while options are on screen; DoRunOptions waits until
    /// SetOption clears it.
    /// </summary>
    private Action<int> currentOptionSelectionHandler;

    /// <summary>
    /// In auto-timer mode a finished line stays for the base time plus this time per character,
    /// then continues without input.
    /// </summary>
    public float autoTimerBaseSeconds;
    public float autoTimerSecondsPerCharacter;

    /// <summary>
    /// Pauses used instead of textSpeed after a comma, and after any of . ! ? or -, while typing.
    /// </summary>
    public float commaSpeed;
    public float periodSpeed;

    public GameObject buttonContainer;
    public List<UnityEngine.UI.Button> optionButtons;
    public RectTransform gameControlsContainer;

    public bool _isEmptyDialogue { get; private set; }

    /// <summary>
    /// Whether a line waits for the camera to stop moving before it is shown; the DisableCameraWait
    /// command turns it off until the conversation ends.
    /// </summary>
    private bool _cameraWait = true;

    /// <summary>
    /// Set by the EnableTimer and DisableTimer Yarn commands.
    /// </summary>
    private bool _autoTimer;
    /// <summary>
    /// Set by Next; it finishes the typing of the current line or ends its wait even while dialogue
    /// input is locked, and is cleared once used.
    /// </summary>
    private bool _doNext;
    /// <summary>
    /// Set when the player continues with B or quick skip, so the next line appears whole without
    /// typing; cleared when used or when the dialogue ends.
    /// </summary>
    private bool _spitOutNextLine;

    // set once the first line of a conversation has started the dialogue audio
    private bool _isDialogueAudioEventTriggered;

    /// <summary>
    /// Set by AnalyzeLine for a Narrator: line and read by DoRunLine, which sends that line to the
    /// narrator instead of the bubble.
    /// </summary>
    private bool _isNarrator;

    private void Awake ()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Hides the options and the continue prompt until they are needed.
        buttonContainer.SetActive( false );
        foreach( Button optionButton in optionButtons )
        {
            optionButton.gameObject.SetActive( false );
        }

        if( continuePrompt != null )
        {
            continuePrompt.SetActive( false );
        }
    }

    public override Yarn.Dialogue.HandlerExecutionType RunLine( Line line,
        IDictionary<string, string> strings, System.Action onComplete)
    {
        // On a missing ID the out parameter sets line.Text to null; it is made empty, so the line
        // is skipped.
        if( !strings.TryGetValue( line.ID, out line.Text ) ) 
        {
            Debug.LogError($"Unable to get line with ID {line.ID}");
            line.Text = "";
        }

        // AnalyzeLine can apply side effects (expression, bubble type, speaker change) and leave
        // no text, as with a line that holds only markup such as *wave*.
        line = AnalyzeLine( line );

        // Only lines with text left pause Yarn, and DoRunLine calls onComplete when the player
        // continues; empty lines let Yarn go on at once.
        if( line.Text != "" )
        {
            StartCoroutine( DoRunLine( line, strings, onComplete ) );
            return Yarn.Dialogue.HandlerExecutionType.PauseExecution;
        }
        else
        {
            return Yarn.Dialogue.HandlerExecutionType.ContinueExecution;
        }
    }

    /// <summary>
    /// Strips markup in a fixed order: a line of only asterisks, a speaker prefix, a whole-line
    /// *expression*, an expression suffix, then a bubble bracket. Each step applies its effect and
    /// removes its markup, and a line reduced to nothing is returned with empty text.
    /// </summary>
    public Line AnalyzeLine( Line line )
    {
        line.Text = line.Text.Trim();
        if( line.Text == "" )
        {
            return line;
        }

        // clear narration flag
        _isNarrator = false;

        // special case, selected via * alone on a line (contract execution, basically)
        var emptyAgentRegex = new Regex( @"^\s?\*+\s?$", RegexOptions.CultureInvariant ).Match( line.Text );

        // A line such as "***" ends every agent's interaction and shows nothing.
        if( emptyAgentRegex.Success )
        {
            DialogueAgent.EndAllInteraction();
            line.Text = "";
            return line;
        }

        // Parse out the agent name and a remove it from the line if found

        DialogueAgent dialogueAgent = null;
        // False when the prefix begins with an underscore; the value is passed to the agent when
        // it joins or becomes the speaker.
        bool isActiveCharacter = true;

        // Group 1 is an optional underscore, group 2 the name and group 3 the rest of the line, so
        // "_Fox: hi" gives "_", "Fox" and "hi".
        var agentNameRegex = new Regex( @"^(_?)(\w*?):\s?(.*)$", RegexOptions.CultureInvariant ).Match( line.Text );

        if( agentNameRegex.Success )
        {
            Group agentNameGroup = agentNameRegex.Groups[2];

            // Look for the agent
            if( DialogueAgent.activeDialogueAgents.TryGetValue( agentNameGroup.Value, out DialogueAgent foundAgent ) )
            {
                dialogueAgent = foundAgent;

                // Remove the prefix from the line
                line.Text = agentNameRegex.Groups[3].Value;

                isActiveCharacter = agentNameRegex.Groups[1].Value != "_";

            }
            else // if agentfail
            {
                // Reached only when no active agent has this name; the comparison ignores case.
                if( agentNameGroup.Value.Equals( "Narrator", StringComparison.InvariantCultureIgnoreCase ) )
                {
                    line.Text = agentNameRegex.Groups[3].Value;

                    // flag to redirect line to the narrator
                    _isNarrator = true;

                    // abort mission, we just keep going as normal in the narrator
                    return line;
                }
                else // unhandled case
                {
                    // The prefix then stays in the text and the line is shown as written.
                    Debug.Log( $"Could not find dialogue agent {agentNameGroup.Value}" );
                }
            }
        }

        // Target for expressions: the prefixed agent if one was found, otherwise whoever is
        // currently speaking.
        var generalAgent = dialogueAgent ? dialogueAgent : DialogueAgent.currentSpeaker;

        // Evaluate an expression in case the whole line is a expression

        var expressionRegex = new Regex( @"^\s?\*(.*)\*\s?$", RegexOptions.CultureInvariant ).Match( line.Text );

        // A line such as "*wave*" plays that animation on a human agent and is then dropped.
        if( expressionRegex.Success )
        {
            Group expressionGroup = expressionRegex.Groups[1];

            // SHIM: so we can call this exclusively on Humans for now
            if( generalAgent is HumanDialogueAgent humanDialogueAgent )
            {
                humanDialogueAgent.character.SetAnimation( expressionGroup.Value );
            }

            line.Text = "";
            return line;
        }

        // Parse out the expression

        var expressionSuffixRegex = new Regex( @"^(.*?)\s?(>?[&:%|]\S)\s?$", RegexOptions.CultureInvariant ).Match( line.Text );

        if( expressionSuffixRegex.Success )
        {
            Group expressionGroup = expressionSuffixRegex.Groups[2];

            if( generalAgent )
            {
                generalAgent.SetExpression( expressionGroup.Value );
            }
            else if( dialogueAgent )
            {
                dialogueAgent.SetExpression( expressionGroup.Value );
            }
            else
            {
                Debug.LogError( $"No dialogue agent to receive expression {expressionGroup.Value}" );
            }

            line.Text = expressionSuffixRegex.Groups[1].Value;
        }

        // Parse out speech bubble state prefixes
        var bubblePrefixRegex = new Regex( @"^\s?([\(\[])(.*)[\)\]]\s?$", RegexOptions.CultureInvariant ).Match( line.Text );
        // A line wrapped in round brackets becomes a thought bubble and one wrapped in square
        // brackets becomes an off-screen bubble, and the brackets are removed; only the opening
        // bracket decides the type.
        if( bubblePrefixRegex.Success )
        {
            Group bubblePrefixGroup = bubblePrefixRegex.Groups[1];
            switch( bubblePrefixGroup.Value )
            {
                case "(":
                    SetBubbleState( SpeechBubbleType.thougt );
                    break;
                case "[":
                    SetBubbleState( SpeechBubbleType.offScreen );
                    break;
                default:
                    Debug.LogError( "regex doesn't match expected outcome???", gameObject );
                    break;
            }
            line.Text = bubblePrefixRegex.Groups[2].Value;
        }
        // Otherwise reset the bubble to the standard bubble if not empty
        else
        {
            // A line with text switches back to the normal bubble, so a thought or off-screen type
            // does not carry over to it.
            if( line.Text.Trim() != "" )
            {
                SetBubbleState( SpeechBubbleType.normal );
            }

            if( dialogueAgent )
            {
                DialogueAgent.SetFocusAgent( dialogueAgent );
            }
        }

        line.Text = line.Text.Trim();

        // A prefix with no text, such as "Fox:", adds that agent to the conversation without
        // showing anything.
        if( line.Text == "" )
        {
            if( dialogueAgent )
            {
                dialogueAgent.AddToConversation( isActiveCharacter );
            }

            return line;
        }
        else
        {
            // A new speaker is made active and the bubble is hidden; DoRunLine shows it again,
            // with a poke, before typing.
            if( dialogueAgent && dialogueAgent != DialogueAgent.currentSpeaker )
            {
                dialogueAgent.SetMeAsActiveCharacter( isActiveCharacter );
                speechBubbleManager.SetVisible( false );
            }
        }

        return line;
    }

    /// <summary>
    /// Shows one non-empty line and calls onComplete after the player continues, the auto timer
    /// runs out, or Next is called. Narrator lines go to the narrator. Other lines first wait for
    /// the bubble manager and, if the player does not keep control, for the camera to stop.
    /// </summary>
    public IEnumerator DoRunLine( Line line,
        IDictionary<string, string> strings, System.Action onComplete )
    {
        // narrator lines bypass the speech bubble
        if( _isNarrator )
        {
            speechBubbleManager.SetVisible( false );
            yield return Narrator.instance.Narrate( line.Text );
            onComplete?.Invoke();
            yield break;
        }

        // wait for the bubble manager to be ready
        if( !speechBubbleManager.isReady )
        {
            yield return new WaitUntil( () => speechBubbleManager.isReady );
        }

        // After this replacement each of the three dots gets the period pause while typing.
        line.Text = line.Text.Replace( "…", "..." );

        OnRunNonEmptyLine( line );

        // wait for the xam
        if( _cameraWait && PlayerCharacterManager.instance.currentPlayerCharacter && !PlayerCharacterManager.instance.currentPlayerCharacter.retainControlOnDialogue && CameraManager.instance.inMotion )
        {
            yield return new WaitUntil( () => !CameraManager.instance.inMotion );
        }

        if( !speechBubbleManager.isVisible )
        {
            speechBubbleManager.SetVisible( true );
        }

        speechBubbleManager.Poke();

        // Trigger this the first time we run a line, whether it has text or not
        if( !_isDialogueAudioEventTriggered )
        {
            Audio.Event( "dialogue_enter" );

            // When the snapshot disables the music fade, talking_on is skipped here, yet
            // DialogueComplete still sends talking_off.
            if( !SnapshotManager.instance.currentSnapshot.disableDialogueMusicFade )
            {
                Audio.Event( "talking_on" );
            }

            _isDialogueAudioEventTriggered = true;
        }

        Audio.Event( "dialogue_next" );

        // Types the line when the speed is positive and no skip was requested for it; otherwise
        // the else branch shows it whole.
        if( textSpeed > 0.0f && !_spitOutNextLine )
        {
            bool isSkipped = false;

            // i is the number of visible characters, so the last pass shows the whole text; a skip
            // ends the loop early after filling in the rest.
            for( int i = 1; i <= line.Text.Length && !isSkipped; i++ )
            {
                speechBubbleManager.SetText( line.Text, i );

                if( DialogueAgent.currentSpeaker )
                {
                    DialogueAgent.currentSpeaker.Speak();
                }

                // If the user requested we next the line, interrupt
                // the delivery and finish it early.

                float currentTextSpeed;

                // The pause after a character depends on that character. For "Hi, you." the comma
                // waits commaSpeed, the final period waits periodSpeed, and every other character
                // waits textSpeed.
                switch( line.Text[i - 1] )
                {
                    case ',':
                        currentTextSpeed = commaSpeed;
                        break;
                    case '.':
                    case '!':
                    case '?':
                    case '-':
                        currentTextSpeed = periodSpeed;
                        break;
                    default:
                        currentTextSpeed = textSpeed;
                        break;
                }

                // Waits frame by frame until the pause has passed and checks for a skip on each
                // frame; a pause of zero or less moves on at once.
                for( float t = 0; t < currentTextSpeed; t += Time.deltaTime )
                {
                    yield return null;

                    // A, B or the debug quick skip count only while dialogue input is not locked;
                    // _doNext counts even under the lock.
                    if( ( ReInput.players.GetPlayer( 0 ).GetButtonDown( "A" ) || ReInput.players.GetPlayer( 0 ).GetButtonDown( "B" ) || DebugControls.GetQuickSkip() )
                        && !LockManager.CheckLock( LockManager.LockType.DIALOGUE_INPUT_STOP )
                        || _doNext )
                    {
                        _doNext = false;
                        speechBubbleManager.SetText( line.Text, int.MaxValue );
                        // Waits one frame so the press that finished the typing is not read again
                        // below as the press that ends the line.
                        yield return null;
                        isSkipped = true;
                        break;
                    }
                }
            }
        }
        else
        {
            // Shows the line whole; the flag applies to this one line only.
            _spitOutNextLine = false;
            speechBubbleManager.SetText( line.Text, int.MaxValue );
            yield return null;
        }

        // Stops the speaking animation once the text is fully shown.
        if( DialogueAgent.currentSpeaker )
        {
            DialogueAgent.currentSpeaker.ShutUp();
        }

        // Wait for any user input before finishing the line.
        if( _autoTimer )
        {
            // For example, a base of 1 and 0.05 per character keep a 20-character line on screen
            // for 2 seconds.
            yield return new WaitForSeconds( autoTimerBaseSeconds + autoTimerSecondsPerCharacter * line.Text.Length );
        }
        else
        {
            if( continuePrompt != null )
            {
                continuePrompt.SetActive( true );
            }

            // The text is not empty here: RunLine starts this coroutine only for lines with text,
            // and the ellipsis replacement cannot empty it.
            char lastChar = line.Text[ line.Text.Length - 1 ];

            // Waits for A, B or quick skip while input is unlocked, or for Next. A line ending in
            // - goes on without input unless the lock is held, so it runs straight into the next
            // line.
            while(
                ( ( lastChar != '-'
                && !ReInput.players.GetPlayer( 0 ).GetButtonDown( "A" )
                && !ReInput.players.GetPlayer( 0 ).GetButtonDown( "B" )
                && !DebugControls.GetQuickSkip() )
                || LockManager.CheckLock( LockManager.LockType.DIALOGUE_INPUT_STOP ) )
                && !_doNext )
            {
                yield return null;
            }

            // Continuing with B or quick skip also makes the next line appear whole.
            if( ReInput.players.GetPlayer( 0 ).GetButtonDown( "B" ) || DebugControls.GetQuickSkip() )
            {
                _spitOutNextLine = true;
            }

            _doNext = false;
        }

        if( continuePrompt != null )
        {
            continuePrompt.SetActive( false );
        }

        onComplete?.Invoke();
    }

    /// <summary>
    /// Returns at once; the choice reaches Yarn later, when SetOption calls selectOption.
    /// </summary>
    public override void RunOptions( OptionSet optionsCollection,
        IDictionary<string, string> strings, System.Action<int> selectOption )
    {
        StartCoroutine( DoRunOptions( optionsCollection, strings, selectOption ) );
    }

    public IEnumerator DoRunOptions( OptionSet optionsCollection,
        IDictionary<string, string> strings, System.Action<int> selectOption )
    {
        // Options beyond the last button are not shown.
        if( optionsCollection.Options.Length > optionButtons.Count )
        {
            Debug.LogWarning( "There are more options to present than there are" +
                              "buttons to present them in. This will cause problems." );
        }

        buttonContainer.SetActive( true );

        // i pairs each option with the button at the same index.
        int i = 0;

        foreach( var optionString in optionsCollection.Options )
        {
            if( i >= optionButtons.Count )
            {
                break;
            }
            if( !strings.TryGetValue( optionString.Line.ID, out string option ) )
            {
                Debug.LogError( $"Unable to get option line with ID {optionString.Line.ID}" );
            }

            optionButtons[i].gameObject.SetActive( true );
            optionButtons[i].GetComponentInChildren<TextMeshProUGUI>().text = option;
            i++;
        }

        currentOptionSelectionHandler = selectOption;

        // Polls every frame until SetOption clears the handler, then hides all buttons.
        while( currentOptionSelectionHandler != null )
        {
            yield return null;
        }

        foreach( Button optionButton in optionButtons )
        {
            optionButton.gameObject.SetActive( false );
        }

        buttonContainer.SetActive( false );
    }

    /// <summary>
    /// Passes the index to Yarn's handler and clears it, which ends the wait in DoRunOptions. The
    /// handler is set only while options are waiting.
    /// </summary>
    public void SetOption( int selectedOption )
    {
        currentOptionSelectionHandler( selectedOption );
        currentOptionSelectionHandler = null;
    }

    /// <summary>
    /// Every command pauses Yarn; DoRunCommand calls onComplete when its wait ends.
    /// </summary>
    public override Yarn.Dialogue.HandlerExecutionType RunCommand( Yarn.Command command, Action onComplete )
    {
        StartCoroutine( DoRunCommand( command, onComplete ) );

        return Yarn.Dialogue.HandlerExecutionType.PauseExecution;
    }

    /// <summary>
    /// Splits the text into a command name and the rest, so "Wait 1.5" gives Wait and 1.5, and
    /// falls back to a bare name for commands with no argument. Known commands wait for their own
    /// condition, while unknown names wait one frame. onComplete is called at the end whether or
    /// not the text parsed.
    /// </summary>
    public IEnumerator DoRunCommand( Yarn.Command command, Action onComplete )
    {
        Debug.Log($"Command not handled: {command.Text}");

        Match commandAndPropertyRegex = new Regex( @"^(\w*)\s(.*)$", RegexOptions.CultureInvariant ).Match( command.Text );

        if( !commandAndPropertyRegex.Success )
        {
            commandAndPropertyRegex = new Regex( @"^(\w*)$", RegexOptions.CultureInvariant ).Match( command.Text );
        }

        if( commandAndPropertyRegex.Success )
        {
            Group commandGroup = commandAndPropertyRegex.Groups[1];
            Group property = commandAndPropertyRegex.Groups.Count > 1
                ? commandAndPropertyRegex.Groups[2]
                : commandAndPropertyRegex.Groups[1];
            switch( commandGroup.Value )
            {
                case "TransitionIn":
                    // Sets a transition lock under this object's key and waits until the screen is
                    // fully covered; TransitionOut releases the lock and waits for the screen to
                    // clear.
                    LockManager.SetLock( this, LockManager.LockType.TRANSITION );
                    yield return new WaitUntil( () => { return TransitionCanvas.instance.isCompletelyOpaque; } );
                    break;
                case "TransitionOut":
                    LockManager.Unlock( this );
                    yield return new WaitUntil( () => { return TransitionCanvas.instance.isCompletelyTransparent; } );
                    break;
                case "TimeCapsule":
                    yield return TimeCapsuleManager.instance.Load( property.Value, true );
                    break;
                case "Wait":
                    // Parsed with the invariant culture, so "1.5" reads the same under every
                    // system locale.
                    yield return new WaitForSeconds( float.Parse( property.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat ) );
                    break;
                case "CameraWait":
                    yield return new WaitUntil( () => { return !CameraManager.instance.inMotion; } );
                    break;
                case "WalkToWait":
                    GameObject walkTarget = GameObject.Find( property.Value );
                    if( walkTarget )
                    {
                        NpcCharacter character = walkTarget.GetComponent<NpcCharacter>();
                        if( character )
                        {
                            // Waits for the named NPC to reach its walk target; nothing is waited
                            // for if the object or the component is missing.
                            yield return new WaitUntil( () => { return !character.isWalkingToTarget; } );
                        }
                    }
                    break;
                case "JumpToWait":
                    GameObject jumpTarget = GameObject.Find( property.Value );
                    if( jumpTarget )
                    {
                        Squirrel character = jumpTarget.GetComponent<Squirrel>();
                        if( character )
                        {
                            yield return new WaitUntil( () => { return !character.jumpToTarget; } );
                        }
                    }
                    break;
                case "DisableCameraWait":
                    // Stays off for later lines until DialogueComplete turns it back on.
                    _cameraWait = false;
                    yield return null;
                    break;
                case "HideBubble":
                    speechBubbleManager.SetVisible( false );
                    yield return null;
                    break;
                case "CueWait":
                    // Waits until the audio system reports the cue named in the argument as its
                    // latest custom cue.
                    yield return new WaitUntil( () => { return Audio.latestCustomCue == property.Value; } );
                    break;
                case "Shake":
                    CameraManager.instance.Shake( float.Parse( property.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat ), 0.5f );
                    yield return null;
                    break;
                case "NextSnapshot":
                    speechBubbleManager.SetVisible( false );
                    SnapshotManager.instance.NextSnapshot();
                    // Hides the bubble, then waits until the transition covers the screen before
                    // the script goes on.
                    yield return new WaitUntil( () => { return TransitionCanvas.instance.isCompletelyOpaque; } );
                    break;
                case "Achievement":
                    MissionManager.instance.CompleteMission( property.Value );
                    yield return null;
                    break;
                default:
                    yield return null;
                    break;
            }
        }
        else
        {
            Debug.Log( "Could not parse unhandled command" );
        }

        onComplete?.Invoke();
    }

    public override void DialogueStarted()
    {
        Debug.Log("Dialogue starting!");
        // Locks world input under the key "dialock" for the conversation; DialogueComplete
        // releases the same key.
        LockManager.SetLock( "dialock", LockManager.LockType.WORLD_INPUT );

        ExplorationCameraManager.instance.SetCamera( ExplorationCameraManager.ExplorationCameras.dialogue );

        if( gameControlsContainer != null )
        {
            gameControlsContainer.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Undoes DialogueStarted and resets the per-conversation flags, so the next conversation types
    /// lines and waits for the camera again.
    /// </summary>
    public override void DialogueComplete()
    {
        Debug.Log("Complete!");
        LockManager.Unlock( "dialock" );
        _spitOutNextLine = false;
        _cameraWait = true;

        // The exit events fire only if the enter events did, which keeps them paired.
        if( _isDialogueAudioEventTriggered )
        {
            Audio.Event( "dialogue_exit");
            Audio.Event( "talking_off");
            _isDialogueAudioEventTriggered = false;
        }

        speechBubbleManager.SetVisible( false );

        if( gameControlsContainer != null )
        {
            gameControlsContainer.gameObject.SetActive( true );
        }
        // Stops any line, option or command coroutine still running on this object.
        StopAllCoroutines();
        DialogueAgent.EndAllInteraction();

        ExplorationCameraManager.instance.UnsetCamera( ExplorationCameraManager.ExplorationCameras.dialogue );
    }

    /// <summary>
    /// Advances the dialogue as if the player had pressed continue, even while dialogue input is
    /// locked.
    /// </summary>
    public void Next()
    {
        _doNext = true;
    }

    /// <summary>
    /// While enabled, finished lines continue after a timed wait instead of waiting for player
    /// input.
    /// </summary>
    [YarnCommand("EnableTimer")]
    public void EnableTimer()
    {
        _autoTimer = true;
    }

    [YarnCommand("DisableTimer")]
    public void DisableTimer()
    {
        _autoTimer = false;
    }

    /// <summary>
    /// Goes through the manager's static instance rather than the speechBubbleManager field.
    /// </summary>
    public void SetBubbleState( SpeechBubbleType type )
    {
        SpeechBubbleManager.instance.SetType( type );
    }

    [YarnCommand( "EnableDialogueControl" )]
    public void EnableDialogueControl()
    {
        LockManager.Unlock( this );
    }

    /// <summary>
    /// Blocks A, B and quick skip in DoRunLine until EnableDialogueControl removes this object's
    /// lock; Next still advances.
    /// </summary>
    [YarnCommand( "DisableDialogueControl" )]
    public void DisableDialogueControl()
    {
        LockManager.SetLock( this, LockManager.LockType.DIALOGUE_INPUT_STOP );
    }
}
