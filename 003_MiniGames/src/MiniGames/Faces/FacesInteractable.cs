/*
 * Empty MonoBehaviour that FacesSticker derives from; it adds no behaviour.
 */
using UnityEngine;

namespace MiniGames.Faces {
    public class FacesInteractable : MonoBehaviour {
    }
}
