/*
 * Finds an AkAudioListener in the scene on Awake and, on each frame that a current player
 * character exists, moves the listener to that character's position.
 */
using UnityEngine;

public class AudioListenerMover : MonoBehaviour
{
    AkAudioListener _listener;

    void Awake()
    {
        _listener = FindObjectOfType<AkAudioListener>();
    }

    void Update()
    {
        if (PlayerCharacterManager.instance.currentPlayerCharacter)
        {
            _listener.transform.position = PlayerCharacterManager.instance.currentPlayerCharacter.transform.position;
        }
    }
}
