/*
 * Base character behaviour for player and NPC subclasses. Each unpaused frame, Update dispatches
 * to PlayerUpdate or NpcUpdate, then runs idle chatter with the character named by TalkTo. Facing
 * is a direction vector that the Turn overloads set and briefly lock, and UpdateAnimation maps it
 * to a direction index and an animator blend. Yarn commands drive look, turn, expression and
 * animator parameters. Joining a conversation silences chatter, and ending an interaction
 * reapplies the current IdleBehaviour in one pass.
 */
using System.Globalization;
using UnityEngine;
using Yarn.Unity;

public class Character : MonoBehaviour
{
    public Animator dollAnimator;
    /// <summary>
    /// After a speaking turn ends, the pause before the next turn is picked at random between
    /// speakWaitingMin and speakWaitingMax.
    /// </summary>
    public float speakWaitingMin = 0.1f;
    public float speakWaitingMax = 0.3f;
    /// <summary>
    /// A speaking turn lasts at least this long before a random stop can end it.
    /// </summary>
    public float minSpeakingTime = 0.2f;
    /// <summary>
    /// Marks whose turn it is to speak; the partner reads this flag to decide whether it may start
    /// its own turn.
    /// </summary>
    public bool isIdleTalking = false;
    public float directionLockTime = 0.1f;

    protected Vector2 _lastPosition;
    protected Character _talkToCharacter;
    protected float _timeToNextSpeak = 0;
    protected float _speakTime = 0;
    /// <summary>
    /// Assigned from the idle behaviour; Update picks one of these at random at the start of each
    /// speaking turn.
    /// </summary>
    protected string[] _talkingExpressions;

    /// <summary>
    /// Angle thresholds in degrees, tested in order by UpdateAnimation against the angle measured
    /// from straight up.
    /// </summary>
    private static readonly float[] AngleDirections = new[] {30f, 30f, 150f, 180f};

    public Face face { get; protected set; }

    public DialogueAgent dialogueAgent { get; private set; }

    public IdleBehaviour idleBehaviour { get; private set; }

    public virtual bool hasPlayerControl { get { return false; } }

    protected virtual void Awake()
    {
        face = GetComponentInChildren<Face>();
        // Awake requires a DialogueAgent on the same object, because the handlers are subscribed
        // to it immediately.
        dialogueAgent = GetComponent<DialogueAgent>();
        dialogueAgent.OnAddToConversation += HandleEnterConversation;
        dialogueAgent.OnEndInteraction += HandleEndInteraction;
    }

    public Vector2 direction { get; protected set; }

    public int intDirection
    {
        get { return _intDirection; }
        protected set { _intDirection = value; }
    }

    private int _intDirection;

    protected void HandleEnterConversation()
    {
        _talkToCharacter = null;
        ShutUp();
    }

    protected void HandleEndInteraction()
    {
        if (face)
        {
            face.LookAtNothing();
        }
        ApplyIdleBehaviour();
    }

    public static Character GetCharacter(string characterName)
    {
        GameObject go = GameObject.Find(characterName);
        if (go)
        {
            Character character = go.GetComponent<Character>();
            if (character)
            {
                return character;
            }
        }

        return null;
    }

    private void Update()
    {
        // While paused, movement and chatter both stop.
        if(Pause.instance.isPaused)
            return;
        if (hasPlayerControl)
        {
            PlayerUpdate();
        }
        else
        {
            NpcUpdate();
        }

        if (_talkToCharacter)
        {
            // If the partner joins a conversation, this character stays silent every frame without
            // ending the partnership.
            if (_talkToCharacter.dialogueAgent.isInConversation)
            {
                ShutUp();
                return;
            }

            if (isIdleTalking)
            {
                // Once minSpeakingTime has counted below zero, each frame has a small random
                // chance to end the turn. For example, a value of 0.2 gives at least 0.2 s of
                // speech.
                if (_speakTime < 0 && Random.value < 0.015f)
                {
                    isIdleTalking = false;
                    ShutUp();
                    _timeToNextSpeak = Random.Range(speakWaitingMin, speakWaitingMax);
                }
                else
                {
                    _speakTime -= Time.deltaTime;
                    Speak();
                }
            }
            else
            {
                // The listener counts down only while the partner is silent, so the two characters
                // alternate turns.
                if (!_talkToCharacter.isIdleTalking)
                {
                    _timeToNextSpeak -= Time.deltaTime;

                    if (_timeToNextSpeak < 0)
                    {
                        if (_talkingExpressions.Length > 0)
                            SetExpression(_talkingExpressions[Random.Range(0, _talkingExpressions.Length)]);

                        _speakTime = minSpeakingTime;
                        isIdleTalking = true;
                    }
                }
            }
        }
    }

    protected virtual void PlayerUpdate()
    {
    }

    protected virtual void NpcUpdate()
    {
    }

    public virtual void InteractWith(DialogueAgent dialogueAgent)
    {
        if (face)
        {
            face.LookAt(dialogueAgent.lookAt.transform);
            Turn(dialogueAgent.transform);
        }
    }

    [YarnCommand("Look")]
    public void Look(string thingWithLookAt)
    {
        if (face)
        {
            face.LookAt(LookAt.GetLookAtTransform(thingWithLookAt));
        }
    }

    public virtual void Speak()
    {
        if (face)
        {
            face.Speak();
        }
    }

    public virtual void ShutUp()
    {
        if (face)
        {
            face.ShutUp();
        }
    }

    protected void UpdateAnimation()
    {
        // Gives the angle from straight up, between 0 and 180. Facing up (0,1) gives 0 and index
        // 3, sideways (±1,0) gives 90 and index 1, and down (0,-1) gives 180 and index 0.
        float angle = Mathf.Abs(Mathf.Atan2(-direction.x, direction.y)) / Mathf.PI * 180;

        if (angle < AngleDirections[0])
        {
            intDirection = 3;
        }
        else if (angle < AngleDirections[1])
        {
            intDirection = 2;
        }
        else if (angle < AngleDirections[2])
        {
            intDirection = 1;
        }
        else
        {
            intDirection = 0;
        }

        // The sign of x picks the side. For example, (1,-1) gives an angle of 135, index 1 and
        // Blend 1, while (-1,-1) gives Blend -1; indices 0 and 3 use Blend 0.
        if (direction.x > 0)
        {
            switch (intDirection)
            {
                case 1:
                    dollAnimator.SetFloat("Blend", 1);
                    break;
                case 2:
                    dollAnimator.SetFloat("Blend", 1);
                    break;
                case 3:
                    dollAnimator.SetFloat("Blend", 0);
                    break;
                case 0:
                    dollAnimator.SetFloat("Blend", 0);
                    break;
            }
        }
        else
        {
            switch (intDirection)
            {
                case 1:
                    dollAnimator.SetFloat("Blend", -1);
                    break;
                case 2:
                    dollAnimator.SetFloat("Blend", -1);
                    break;
                case 3:
                    dollAnimator.SetFloat("Blend", 0);
                    break;
                case 0:
                    dollAnimator.SetFloat("Blend", 0);
                    break;
            }
        }
    }

    [YarnCommand("TurnTo")]
    public void TurnTo(string thingToTurnTo)
    {
        GameObject go = GameObject.Find(thingToTurnTo);
        if (go)
        {
            LookAt lookAt = go.GetComponentInChildren<LookAt>();

            if (lookAt)
            {
                Turn(lookAt.transform);
            }
        }
    }

    private void Turn(Transform target)
    {
        // An NPC walking to a target keeps its walking direction instead of turning.
        if (this is NpcCharacter && ((NpcCharacter) this).isWalkingToTarget)
        {
            return;
        }

        _lastPosition = transform.position;

        Vector2 direction = target.position - transform.position;

        // Clamp the vertical facing direction so the characters look more natural
        direction.y = Mathf.Clamp(direction.y, -1f, 0f);

        Turn(direction.normalized);
    }

    [YarnCommand("Turn")]
    public void Turn(string dir)
    {
        // Lowercasing lets "F" or "FR" match the enum names; text that fails to parse is silently
        // ignored.
        dir = dir.ToLower(CultureInfo.InvariantCulture);

        if (System.Enum.TryParse(dir, out TurnDirection dirEnum))
        {
            Turn(dirEnum);
        }
    }
    
    public void Turn(TurnDirection dir)
    {
        if (this is NpcCharacter && ((NpcCharacter) this).isWalkingToTarget)
        {
            return;
        }

        _lastPosition = transform.position;

        // Diagonals are left unnormalized. This is harmless because UpdateAnimation uses only the
        // angle, and values not listed leave the direction unchanged.
        switch (dir)
        {
            case TurnDirection.f:
                Turn(new Vector2(0, -1));
                break;
            case TurnDirection.fr:
                Turn(new Vector2(1, -1));
                break;
            case TurnDirection.fl:
                Turn(new Vector2(-1, -1));
                break;
            case TurnDirection.b:
                Turn(new Vector2(0, +1));
                break;
        }
    }

    public void Turn(Vector2 direction)
    {
        // Starts a lock that CheckIsWalkingDirectionLocked reports for directionLockTime seconds,
        // so callers can keep movement from overriding the turn.
        _timeAtLastDirectionLock = Time.time;
        _lockWalkingDirection = true;
        this.direction = direction;
    }

    private bool _lockWalkingDirection = false;
    private float _timeAtLastDirectionLock = 0;
    
    protected bool CheckIsWalkingDirectionLocked()
    {
        if (_lockWalkingDirection)
        {
            // The flag clears lazily. For example, with a lock time of 0.1 after a turn at 5.0, a
            // check at 5.05 returns true, while a check at 5.2 returns false and resets the flag.
            if (Time.time - _timeAtLastDirectionLock > directionLockTime)
                _lockWalkingDirection = false;
            else
                return true;
        }

        return false;
    }

    [YarnCommand("SetExpression")]
    public void SetExpression(string expressionName)
    {
        if (face)
        {
            face.SetExpression(expressionName);
        }
    }

    [YarnCommand("SetAnimation")]
    public void SetAnimation(string animationName)
    {
        // Layer -1 and normalized time 0 restart the state from its beginning.
        dollAnimator.Play(animationName, -1, 0);
    }

    [YarnCommand("SetAnimationInt")]
    public void SetAnimationInt(string animationIntName, int value)
    {
        dollAnimator.SetInteger(animationIntName, value);
    }

    [YarnCommand("SetAnimationBoolTrue")]
    public void SetAnimationBoolTrue(string animationBoolName)
    {
        SetAnimationBool(animationBoolName, true);
    }

    [YarnCommand("SetAnimationBoolFalse")]
    public void SetAnimationBoolFalse(string animationBoolName)
    {
        SetAnimationBool(animationBoolName, false);
    }

    public void SetAnimationBool(string animationBoolName, bool value)
    {
        dollAnimator.SetBool(animationBoolName, value);
    }

    [YarnCommand("SetAnimationTrigger")]
    public void SetAnimationTrigger(string animationTriggerName)
    {
        dollAnimator.SetTrigger(animationTriggerName);
    }
    
    public void SetAnimationSpeed(float value)
    {
        dollAnimator.speed = value;
    }

    public void SetIdleBehaviour(IdleBehaviour newIdleBehaviour)
    {
        idleBehaviour = newIdleBehaviour;
        ApplyIdleBehaviour();
    }

    public void TalkTo(string characterName)
    {
        // A null or empty name ends any chatter and closes the mouth.
        if (characterName == null || characterName == "")
        {
            _talkToCharacter = null;
            isIdleTalking = false;
            ShutUp();
            return;
        }

        _talkToCharacter = GetCharacter(characterName);
        // The two characters start on opposite turns; a name that is not found talks to no one.
        isIdleTalking = _talkToCharacter && !_talkToCharacter.isIdleTalking;
    }

    protected virtual void ApplyIdleBehaviour()
    {
        // With no behaviour, only the look target and talk partner are cleared; facing, expression
        // and animation keep their current values.
        if (idleBehaviour == null)
        {
            Look(null);
            TalkTo(null);
            return;
        }

        if (idleBehaviour.useTurnDirection)
        {
            Turn(idleBehaviour.turnDirection);
        }

        if (idleBehaviour.expression != null && idleBehaviour.expression != "")
        {
            SetExpression(idleBehaviour.expression);
        }

        if (idleBehaviour.lookTarget != null && idleBehaviour.lookTarget != "")
        {
            Look(idleBehaviour.lookTarget);
        }
        else
        {
            Look(null);
        }


        if (idleBehaviour.talkTo != null && idleBehaviour.talkTo != "")
        {
            TalkTo(idleBehaviour.talkTo);
        }
        else
        {
            TalkTo(null);
        }

        // Replaced on every apply, even when the new behaviour leaves the field unset.
        _talkingExpressions = idleBehaviour.talkingExpressions;

        if (idleBehaviour.animation != null && idleBehaviour.animation != "")
        {
            SetAnimation(idleBehaviour.animation);
        }
    }
}
