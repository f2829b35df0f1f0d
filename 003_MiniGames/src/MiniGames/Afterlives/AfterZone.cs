/*
 * Holds a zone label set in the inspector, with no behaviour.
 */
using UnityEngine;

namespace MiniGames.Afterlives
{
    public class AfterZone : MonoBehaviour
    {
        public string Zone;
    }

}
