/*
 * Shows its object for any non-null signal and hides it for a null one, starting in the state
 * chosen by startShown.
 */
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;

namespace MiniGames.Karaoke
{
    public class SingingShowHideReactor : Reactor
    {
        public bool startShown = false;

        void Awake() {
            gameObject.SetActive(startShown);
        }

        public override Coroutine React(string signal)
        {
            if (signal == null)
                gameObject.SetActive(false);
            else
                gameObject.SetActive(true);            

            return null;
        }
    }
}
