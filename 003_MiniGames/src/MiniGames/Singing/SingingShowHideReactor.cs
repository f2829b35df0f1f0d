/*
 * Shows its object on any non-null signal and hides it on null. Awake sets the first state from
 * startShown.
 */
using DG.Tweening;
using UnityEngine;

namespace MiniGames.Singing
{
    public class SingingShowHideReactor : Reactor
    {
        public bool startShown;

        void Awake()
        {
            gameObject.SetActive(startShown);
        }

        public override Coroutine React(string signal)
        {
            if (signal == null)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
            return null;
        }
    }
}
