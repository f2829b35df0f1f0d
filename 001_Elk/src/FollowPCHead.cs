/*
 * Each frame, moves this object onto the current player character's camera follow target, if there
 * is one.
 */
using UnityEngine;

public class FollowPCHead : MonoBehaviour
{
	private void Update()
	{
		if (PlayerCharacterManager.instance.currentPlayerCharacter)
		{
			transform.position = PlayerCharacterManager.instance.currentPlayerCharacter.cameraFollowTarget.transform.position;
		}
	}
}
