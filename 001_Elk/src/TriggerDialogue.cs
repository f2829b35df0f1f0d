/*
 * Reacts when a collider with the given tag enters this 2D trigger, either by starting a Yarn
 * dialogue node or by advancing to the next snapshot, and then optionally destroys itself.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class TriggerDialogue : MonoBehaviour
{
    public enum ReactionType
    {
        dialogue,
        nextSnapshot
    }
    
    [Header("Trigger Condition")]
    public string lookForTag = "Character/Frigg";
    public string yarnVariableIsSet;
    public bool destroyOnUse = true;
    
    [Header("Reaction")]
    public ReactionType reaction;
    [ShowIf("reaction", ReactionType.dialogue, true)]
    public string dialogueToStart;

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Entries are ignored while the scene manager is uninitialised or a snapshot change is in
        // progress. When a Yarn variable name is set, entries are also ignored until that variable
        // reads true.
        if (!MySceneManager.instance.isInitialized)
            return;

        if (SnapshotManager.isWorking)
            return;

        if (yarnVariableIsSet != "" && yarnVariableIsSet != null && VariableStorageElk.instance.GetValue(yarnVariableIsSet).AsBool == false)
            return;

        if (!col.CompareTag(lookForTag))
            return;

        switch (reaction)
        {
            case ReactionType.dialogue:
            {
                // A missing node logs an error and returns before destroyOnUse, so the trigger
                // stays in place and can fire again.
                if (!DialogueElk.instance.dialogueRunner.NodeExists(dialogueToStart))
                {
                    Debug.LogError("Trigger Dialogue failed to run node: " + dialogueToStart, gameObject);
                    return;
                }

                PlayerCharacterManager.instance.currentPlayerCharacter.face.LookAtNothing();
                DialogueElk.instance.dialogueRunner.StartDialogue(dialogueToStart);
                break;
            }
            case ReactionType.nextSnapshot:
                SnapshotManager.instance.NextSnapshot();
                break;
        }

        if (destroyOnUse)
        {
            Destroy(gameObject);
        }
    }
}
