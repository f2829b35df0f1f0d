/*
 * Fades the attached canvas group to half opacity over two seconds when FadeOut is called.
 */
using DG.Tweening;
using UnityEngine;

namespace MiniGames.Squirrel
{
    public class SquirrelInstructions : MonoBehaviour
    {
        private float alphaVal = 1;
        public CanvasGroup canvasGroup;

        public void FadeOut()
        {
            canvasGroup.DOFade(.5f, 2);
        }
    }
}
