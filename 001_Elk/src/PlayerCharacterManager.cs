/*
 * Tracks which NpcCharacter the player controls and moves control between characters. The new
 * character becomes controllable and dynamic, acts as the location controller and has its collider
 * turned off. The camera then follows it and OnCharacterChange fires. The previous character gets
 * the reverse settings: kinematic, collider on and not controllable.
 */
using System;

using UnityEngine;

public class PlayerCharacterManager : MonoBehaviour
{
    public static Action<NpcCharacter> OnCharacterChange;
    public static PlayerCharacterManager instance;
    public NpcCharacter currentPlayerCharacter { get; private set; }

    void OnEnable()
    {
        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    public void SetPlayerCharacter(string characterName)
    {
        // Looks the object up by its scene name. If there is no such object or it has no
        // NpcCharacter, nothing changes and the Yarn $player variable is left as it was.
        GameObject newPlayerCharObject = GameObject.Find(characterName);

        if (newPlayerCharObject)
        {
            NpcCharacter newPlayerChar = newPlayerCharObject.GetComponent<NpcCharacter>();

            if (newPlayerChar)
            {
                SetPlayerCharacter(newPlayerChar);
                DialogueElk.instance.dialogueRunner.variableStorage.SetValue("$player", new Yarn.Value(characterName));
            }
        }
    }

    void UnsetPlayerCharacter(NpcCharacter character)
    {
        character.playerControllable = false;
        character.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        character.GetComponent<ObjectLocation>().locationControllerObject = false;
        character.GetComponent<Collider2D>().enabled = true;
    }

    public void SetPlayerCharacter(NpcCharacter newPlayerCharacter)
    {
        // Choosing the current character again does nothing, so the camera and the event are not
        // triggered twice.
        if (currentPlayerCharacter == newPlayerCharacter)
        {
            return;
        }

        if (currentPlayerCharacter)
        {
            UnsetPlayerCharacter(currentPlayerCharacter);
        }

        newPlayerCharacter.playerControllable = true;
        newPlayerCharacter.GetComponent<Collider2D>().enabled = false;
        newPlayerCharacter.GetComponent<ObjectLocation>().locationControllerObject = true;
        newPlayerCharacter.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

        currentPlayerCharacter = newPlayerCharacter;
        ExplorationCameraManager.instance.SetCameraTarget(newPlayerCharacter.cameraFollowTarget);

        OnCharacterChange?.Invoke(currentPlayerCharacter);
    }
}
