/*
 * An empty MonoBehaviour in the drinking namespace, with no fields or behaviour.
 */
using UnityEngine;



namespace MiniGames.Drinking {
public class DrinkingKloGameController : MonoBehaviour {

}

}
