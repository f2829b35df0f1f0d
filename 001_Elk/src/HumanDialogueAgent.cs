/*
 * Adds a Character so conversation events drive it: focusing turns the character toward another
 * agent and flips the speech bubble, speaking and shutting up are forwarded, and expressions are
 * set on it. Yarn commands pin the bubble to either side.
 */
using UnityEngine;
using Yarn.Unity;

public class HumanDialogueAgent : DialogueAgent
{
    public Character character { get; protected set; }

    protected override void Awake()
    {
        base.Awake();
        character = GetComponent<Character>();
    }

    public override IInteractable Interact(DialogueAgent initiatingAgent)
    {
        // Runs the base side logic but always returns this agent, even when controlledBySimpleI
        // would have returned something else.
        base.Interact(initiatingAgent);
        return this;
    }

    public void SetFocus(DialogueAgent dialogueAgent)
    {
        // Does nothing while focus is locked or without a Character; the bubble side uses the same
        // left-of test as Interact.
        if(_lockFocus)
        {
            return;
        }
        if(character)
        {
            character.InteractWith(dialogueAgent);
            if (speechBubbleAnchor)
            {
                speechBubbleAnchor.SetSide(dialogueAgent.transform.position.x - transform.position.x < 0);
            }
        }
    }

    [YarnCommand("SetSpeechBubbleRight")]
    public void SetSpeechBubbleRight()
    {
        speechBubbleAnchor.SetSide(true);
    }

    [YarnCommand("SetSpeechBubbleLeft")]
    public void SetSpeechBubbleLeft()
    {
        speechBubbleAnchor.SetSide(false);
    }

    public override void ShutUp()
    {
        base.ShutUp();
        if (character)
        {
            character.ShutUp();
        }
    }
    public override void Speak()
    {
        base.Speak();

        // Thought bubbles do not make the character speak.
        if (character && SpeechBubbleManager.instance.currentType != SpeechBubbleType.thougt)
        {
            character.Speak();
        }

    }

    public override void EndInteraction()
    {
        base.EndInteraction();
    }

    public override void SetExpression(string expression)
    {
        // Requires a Character on the same object.
        character.SetExpression(expression);
    }
}
