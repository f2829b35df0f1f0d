/*
 * Posts the stop_all_short audio event on this object when it is destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Gameboy : MonoBehaviour
{
    void OnDestroy()
    {
        Audio.Event("stop_all_short", gameObject, false);
    }
}
