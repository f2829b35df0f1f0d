/*
 * Each frame, snaps this object to the current player character's position when one exists.
 */
using UnityEngine;

public class FollowTargetOnLine : MonoBehaviour
{
    private void Update()
    {
        if (PlayerCharacterManager.instance.currentPlayerCharacter)
        {
            transform.position = PlayerCharacterManager.instance.currentPlayerCharacter.transform.position;
        }
    }
}
