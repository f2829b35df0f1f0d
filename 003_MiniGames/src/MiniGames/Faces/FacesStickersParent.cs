/*
 * Publishes itself in a static field as the parent for stickers dropped off the balloon.
 */
using UnityEngine;

namespace MiniGames.Faces {
    public class FacesStickersParent : MonoBehaviour {
        public static FacesStickersParent instance;

        void Awake() {
            instance = this;
        }
    }
}
