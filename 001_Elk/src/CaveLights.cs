/*
 * Yarn's TurnOn command raises the static OnLightsOn event for every subscriber.
 */
using UnityEngine;

public class CaveLights : MonoBehaviour
{
    public static event System.Action OnLightsOn;

    [Yarn.Unity.YarnCommand("TurnOn")]
    public void TurnOn()
    {
        OnLightsOn?.Invoke();
    }
}
