/*
 * Applies a given rotation to the optional bubble transform when initialised, and does nothing if
 * none is assigned.
 */
using UnityEngine;

namespace MiniGames.Drinking {
    public class DrinkingCard : MonoBehaviour {
        public Transform bubbleTransform;

        public void Init(Quaternion rotation) {
            if (bubbleTransform) {
                bubbleTransform.rotation = rotation;
            }
        }
    }
}
