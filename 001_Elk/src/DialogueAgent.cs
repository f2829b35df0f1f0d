/*
 * Makes a scene object a conversation participant. It registers itself by name while enabled,
 * joins a shared list of agents in the current conversation, and can become the single current
 * speaker, raising events that other components hook onto. SetMeAsActiveCharacter unsets the
 * previous speaker and adds this agent to the conversation and, optionally, the dialogue camera.
 * EndInteraction and EndAllInteraction then tear the conversation down. When controlledBySimpleI
 * is set, interaction and lookup calls are handed to it.
 */
using System.Collections.Generic;
using Yarn.Unity;
using UnityEngine;
using UnityEngine.U2D;
using Rewired;

public class DialogueAgent : MonoBehaviour, IInteractable
{
    private readonly bool DEBUG = false;
    /// <summary>
    /// Agents in the running conversation, without duplicates; EndAllInteraction and Clear empty
    /// it.
    /// </summary>
    public static List<DialogueAgent> currentDialogueAgents = new List<DialogueAgent>();
    /// <summary>
    /// Enabled agents keyed by GameObject name.
    /// </summary>
    public static Dictionary<string, DialogueAgent> activeDialogueAgents = new Dictionary<string, DialogueAgent>();

    /// <summary>
    /// Holds at most one agent. SetMeAsActiveCharacter sets it; removal, EndAllInteraction and
    /// Clear reset it.
    /// </summary>
    public static DialogueAgent currentSpeaker;

    public bool doDefaultToRight;

    public SimpleI controlledBySimpleI;

    public event System.Action OnSetSpeaker;
    public event System.Action OnAddToConversation;

    public event System.Action OnUnsetSpeaker;
    public event System.Action OnSpeak;
    public event System.Action OnShutUp;
    public event System.Action OnEndInteraction;

    /// <summary>
    /// Taken from doDefaultToRight in Awake; subclasses may change it later.
    /// </summary>
    protected bool _doTalkRight;

    protected bool _isCurrentSpeaker;
    protected bool _lockFocus;
    protected ObjectLocation _location;

    protected CameraTarget _cameraTarget;
    public string currentNode
    {
        get
        {
            // Needs an ObjectLocation on this object or a parent, since Awake takes _location from
            // there.
            return DialogueElk.instance.GetHierarchicalNode(name, _location.myLocation);
        }
    }

    public LookAt lookAt { get; private set; }
    public Transform cameraTarget
    {
        get
        {
            // Prefers a child CameraTarget and falls back to the child LookAt.
            if (_cameraTarget)
            {
                return _cameraTarget.transform;
            }
            return lookAt.transform;
        }
    }

    public bool isInConversation { get; private set; }
    public SpeechBubbleAnchor speechBubbleAnchor { get; protected set; }

    public static void Clear()
    {
        currentDialogueAgents.Clear();
        activeDialogueAgents.Clear();
        currentSpeaker = null;
    }

    protected virtual void Awake()
    {
        _location = GetComponentInParent<ObjectLocation>();
        speechBubbleAnchor = GetComponentInChildren<SpeechBubbleAnchor>();
        lookAt = GetComponentInChildren<LookAt>();
        _cameraTarget = GetComponentInChildren<CameraTarget>();
        _doTalkRight = doDefaultToRight;
    }

    void OnEnable()
    {
        // Keyed by GameObject name. Of two enabled agents with the same name, the later one is kept.
        activeDialogueAgents[name] = this;
    }

    void OnDisable()
    {
        // Removes the entry only if it still points at this agent. Disabling a same-named agent
        // whose entry was overwritten leaves the newer one registered.
        if (activeDialogueAgents.TryGetValue(name, out DialogueAgent agent) && agent == this)
        {
            activeDialogueAgents.Remove(name);
        }
    }

    public virtual void Speak()
    {
        OnSpeak?.Invoke();
    }

    /// <summary>
    /// While focus is locked the bubble side is kept. Otherwise SetSide gets true when the
    /// initiator is left of this agent: initiator x 2 and agent x 5 give -3, so true.
    /// </summary>
    public virtual IInteractable Interact(DialogueAgent initiatingAgent)
    {
        if (controlledBySimpleI)
        {
            return controlledBySimpleI.Interact(initiatingAgent);
        }
        if (_lockFocus)
        {
            return this;
        }
        if (speechBubbleAnchor)
        {
            speechBubbleAnchor.SetSide(initiatingAgent.transform.position.x - transform.position.x < 0);
        }
        return this;
    }

    [YarnCommand("Interact")]
    public void Interact(string dialogueAgentOrInteractableName)
    {
        // The found object's agent acts as the initiator facing this agent. A missing object or
        // component does nothing.
        GameObject obj = GameObject.Find(dialogueAgentOrInteractableName);
        if (obj)
        {
            DialogueAgent dialogueAgent = obj.GetComponent<DialogueAgent>();
            if (dialogueAgent)
            {
                Interact(dialogueAgent);
            }
        }
    }

    [YarnCommand("LockFocus")]
    public void LockFocus()
    {
        _lockFocus = true;
    }

    [YarnCommand("UnlockFocus")]
    public void UnlockFocus()
    {
        _lockFocus = false;
    }

    public GameObject GetGameObject()
    {
        if (controlledBySimpleI)
        {
            return controlledBySimpleI.GetGameObject();
        }
        return gameObject;
    }

    public void AddToConversation(bool addToCamera)
    {
        // Only the first call adds the agent and fires OnAddToConversation; the camera target is
        // added on every call that asks for it.
        if(currentDialogueAgents.Contains(this) == false)
        {
            isInConversation = true;
            currentDialogueAgents.Add(this);
            if (OnAddToConversation != null)
            {
                OnAddToConversation();
            }
        }
        if (addToCamera)
        {
            DialogueCamera.instance.AddNormalTarget(this);
        }
    }

    [YarnCommand("Remove")]
    public void RemoveFromConversation()
    {
        if (currentDialogueAgents.Contains(this))
        {
            // Ending comes before removal, so a current speaker is unset while still listed. The
            // camera target is removed even if the agent was never in the conversation.
            EndInteraction();
            currentDialogueAgents.Remove(this);
            if (currentSpeaker == this)
            {
                currentSpeaker = null;
            }
        }
        DialogueCamera.instance.RemoveNormalTarget(this);
    }

    [YarnCommand("SetCharacter")]
    public virtual void SetMeAsActiveCharacter(bool addToCamera)
    {
        if (DEBUG)
        {
            UnityEngine.Debug.Log("Setting character to " + name, gameObject);
        }
        // A repeat call for the current speaker returns here, so addToCamera is then ignored. The
        // previous speaker is unset before this one is marked, so its OnUnsetSpeaker fires before
        // this OnSetSpeaker.
        if (_isCurrentSpeaker)
        {
            return;
        }
        if (currentSpeaker)
        {
            currentSpeaker.UnsetMeAsActiveCharacter();
        }
        _isCurrentSpeaker = true;
        currentSpeaker = this;
        AddToConversation(addToCamera);

        SpeechBubbleManager.instance.SetTarget(speechBubbleAnchor);
        if (OnSetSpeaker != null)
        {
            OnSetSpeaker();
        }
    }

    public static void SetFocusAgent(DialogueAgent dialogueAgent)
    {
        {
            // Only other listed agents of type HumanDialogueAgent are turned to face the given
            // agent.
            foreach (DialogueAgent currentDialogueAgent in currentDialogueAgents)
            {
                if (currentDialogueAgent != dialogueAgent)
                {
                    if (currentDialogueAgent is HumanDialogueAgent humanAgent)
                    {
                        humanAgent.SetFocus(dialogueAgent);
                    }
                }
            }
        }
    }
    public virtual void UnsetMeAsActiveCharacter()
    {
        _isCurrentSpeaker = false;
        if (OnUnsetSpeaker != null)
        {
            OnUnsetSpeaker();
        }
    }


    public static void EndAllInteraction()
    {
        // EndInteraction must not change currentDialogueAgents here, since the list is still being
        // enumerated; the list, camera targets and speaker are cleared afterwards.
        foreach (DialogueAgent currentDialogueAgent in currentDialogueAgents)
        {
            currentDialogueAgent.EndInteraction();
        }

        currentDialogueAgents.Clear();
        DialogueCamera.instance.ClearTargets();
        DialogueCamera.instance.ClearExtraTargets();
        currentSpeaker = null;
    }

    public virtual void EndInteraction()
    {
        // Clears the focus lock and speaker flag but leaves the shared list and currentSpeaker to
        // the caller.
        _lockFocus = false;
        if(_isCurrentSpeaker)
        {
            UnsetMeAsActiveCharacter();
        }
        isInConversation = false;
        OnEndInteraction?.Invoke();
    }

    public virtual void ShutUp()
    {
        if (OnShutUp != null)
        {
            OnShutUp();
        }
    }

    public virtual void SetExpression(string expression)
    {
        // The base agent has no expressions and only logs.
        UnityEngine.Debug.Log("Expressions not settable on " + name, gameObject);
    }
    public LookAt GetLookAt()
    {
        if (controlledBySimpleI)
        {
            return controlledBySimpleI.GetLookAt();
        }
        return lookAt;
    }

    public bool GetIsInteractable()
    {
        if (controlledBySimpleI)
        {
            return controlledBySimpleI.GetIsInteractable();
        }
        // Without a SimpleI, the agent is interactable exactly while this component is active and
        // enabled.
        return isActiveAndEnabled;
    }
}
