/*
 * Dialogue agent for an NpcCharacter that, when player-controllable, looks for things to interact
 * with. Each frame, unless player movement is locked or a dialogue is running, pressing "A" checks
 * yarnLayer colliders at the character's position and interacts with the nearest usable one. With
 * another dialogue agent it locks movement, backs away, turns toward it and starts its dialogue
 * node. Any other interactable is only looked at, after two frames. The static onDoInteracting
 * event reports each interaction that went ahead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;
using Rewired;

public class NpcDialogueAgent : HumanDialogueAgent
{
    public LayerMask yarnLayer;

    public static event System.Action<NpcCharacter> onDoInteracting;

    NpcCharacter _npcCharacter;

    /// <summary>
    /// Fixed buffer; overlaps beyond 20 colliders are not returned.
    /// </summary>
    Collider2D[] _interactableResults = new Collider2D[20];

    protected override void Awake()
    {
        base.Awake();
        // A Character that is not an NpcCharacter makes this cast throw.
        _npcCharacter = (NpcCharacter)character;
    }

    void Start()
    {
        // Start runs after Awake, so this replaces the base value with the opposite of
        // doDefaultToRight.
        _doTalkRight = !doDefaultToRight;
    }

    public override IInteractable Interact(DialogueAgent initiatingAgent)
    {
        base.Interact(initiatingAgent);
        // Walking is paused here and resumed in EndInteraction.
        _npcCharacter.PauseCurrentWalking();
        return this;
    }

    public override void EndInteraction()
    {
        base.EndInteraction();

        _npcCharacter.UnpauseCurrentWalking();

        // Player characters also get DisableRetainControl when a conversation ends.
        if (_npcCharacter.playerControllable)
        {
            ((NpcCharacter)character).DisableRetainControl();
        }
    }

    [YarnCommand("SetCharacter")]
    public override void SetMeAsActiveCharacter(bool addToCamera)
    {
        base.SetMeAsActiveCharacter(addToCamera);
    }

    void Update()
    {
        if(_npcCharacter.playerControllable)
        {
            PlayerUpdate();
        }
    }

    void PlayerUpdate()
    {
        if(LockManager.CheckLock(LockManager.LockType.playerMovement))
        {
            return;
        }

        // Looks up a DialogueRunner in the scene on every check.
        if(FindObjectOfType<DialogueRunner>().isDialogueRunning)
        {
            return;
        }

        if(ReInput.players.GetPlayer(0).GetButtonDown("A"))
        {
            CheckForNearbyInteractable();
        }
    }

    public bool CheckForNearbyInteractable()
    {
        int resultCount = Physics2D.OverlapPointNonAlloc(transform.position, _interactableResults, yarnLayer);
        if (resultCount <= 0)
        {
            return false;
        }
        // Squared distances are measured from this position to each collider's offset plus its
        // transform position. A collider wins only if it is nearer than the best so far, has an
        // IInteractable and reports itself interactable. With squared distances 4 and 1, both
        // interactable, the 1 wins; anything beyond the squared start value of 99999 is never
        // picked.
        var closestDistance = 99999f;
        IInteractable closestInteractable = null;
        for (int i = 0; i < resultCount; i++)
        {
            float dist = (transform.position - ((Vector3)_interactableResults[i].offset + _interactableResults[i].transform.position)).sqrMagnitude;
            if (dist < closestDistance)
            {
                IInteractable component = _interactableResults[i].GetComponent<IInteractable>();
                if (component != null)
                {
                    if (component.GetIsInteractable())
                    {
                        closestDistance = dist;
                        closestInteractable = component;
                    }
                }
            }
        }

        if (closestInteractable != null)
        {
            DoInteracting(closestInteractable);
            return true;
        }

        return false;
    }

    [YarnCommand("DoInteracting")]
    public void DoInteracting(string interactableName)
    {
        // A missing object or one without an IInteractable does nothing.
        GameObject go = GameObject.Find(interactableName);
        if (go)
        {
            IInteractable interactable = go.GetComponent<IInteractable>();
            if (interactable != null)
            {
                DoInteracting(interactable);
            }
        }
    }

    void DoInteracting(IInteractable interactable)
    {
        var interactableDir = interactable.GetGameObject().transform.position - transform.position;
        // Mathf.Sign returns 1 for zero, so a target straight above or below counts as right. The
        // bubble goes on the opposite side.
        _doTalkRight = (int)Mathf.Sign(interactableDir.x) == 1;
        speechBubbleAnchor.SetSide(!_doTalkRight);
        // The target may hand back another interactable or null; null skips the coroutines and
        // onDoInteracting.
        interactable = interactable.Interact(this);
        if (interactable != null)
        {
            DialogueAgent dialogueAgent = interactable as DialogueAgent;
            if (dialogueAgent != null)
            {
                StartCoroutine(TalkToDialogueAgentCr(dialogueAgent));
            }
            else
            {
                StartCoroutine(DoInteractingWithNonDialogueAgentCr(interactable));
            }
            onDoInteracting?.Invoke(_npcCharacter);
        }
    }

    IEnumerator TalkToDialogueAgentCr(DialogueAgent dialogueAgent)
    {
        // Movement stays locked until BackAway ends and the dialogue start is requested; a null
        // node skips starting dialogue.
        LockManager.SetLock(this, LockManager.LockType.playerMovement);

        yield return _npcCharacter.BackAway(dialogueAgent.transform);
        if (character)
        {
            character.InteractWith(dialogueAgent);
        }

        if (dialogueAgent.currentNode != null)
        {
            DialogueElk.instance.dialogueRunner.StartDialogue(dialogueAgent.currentNode);
        }
        LockManager.Unlock(this);
    }

    IEnumerator DoInteractingWithNonDialogueAgentCr(IInteractable interactable)
    {
        // Waits two frames before looking at the target.
        yield return null;
        yield return null;
        
        LookAt interactableLookAt = interactable.GetLookAt();
        if (interactableLookAt)
        {
            _npcCharacter.face.LookAt(interactableLookAt.transform);
            // The face still looks even when the LookAt forbids turning the body.
            if (!interactableLookAt.dontTurnTowards)
            {
                _npcCharacter.Turn(interactableLookAt.transform.position - lookAt.transform.position);
            }
        }
    }
}
