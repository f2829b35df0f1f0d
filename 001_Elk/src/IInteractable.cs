/*
 * Interactables expose Interact with the initiating DialogueAgent, plus their object, LookAt and
 * availability.
 */
using UnityEngine;

public interface IInteractable
{
	IInteractable Interact(DialogueAgent initiatingAgent);
	GameObject GetGameObject();
	LookAt GetLookAt();
	bool GetIsInteractable();
}
