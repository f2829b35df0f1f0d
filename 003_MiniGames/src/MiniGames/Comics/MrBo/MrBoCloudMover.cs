/*
 * Scrolls every cloud left at speedMultiplier units per second. Once a cloud's x passes left of
 * endPosition, it is snapped back to startPosition.
 */
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Comics.MrBo
{
    public class MrBoCloudMover : MonoBehaviour
    {
        public Transform startPosition;
        public Transform endPosition;
        public Transform[] clouds;
        public float speedMultiplier;

        void Update()
        {
            for(int i = 0; i < clouds.Length; i++)
            {
                // Translate defaults to local space, so a rotated cloud moves along its own left
                // axis.
                clouds[i].Translate(Vector3.left * Time.deltaTime * speedMultiplier);

                if(clouds[i].position.x < endPosition.position.x)
                {
                    clouds[i].position = startPosition.position;
                }
                   
            }
        }
    }
}
