/*
 * Runs the fishing scene's end condition: it counts beer catches from FishingHookable.OnCatch and
 * ends the scene three seconds after the fourth one. Disabling it also stops every fishing sound.
 */
using System.Collections;
using UnityEngine;
using TMPro;

namespace MiniGames.Fishing
{
    public class FishingGame : SceneRunner
    {
        public TextMeshPro winText;

        private int _beersCollected = 0;

        #region Unity Methods

        protected override void OnEnable()
        {
            base.OnEnable();

            FishingHookable.OnCatch += HandleCatch;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            FishingHookable.OnCatch -= HandleCatch;

            Audio.Event("fishingGame_stopAll");
        }

        private IEnumerator Start()
        {
            yield return new WaitUntil(() => _beersCollected >= 4);
            yield return new WaitForSeconds(3f);

            EndScene();
        }

        #endregion

        private void HandleCatch(string hookableName)
        {
            if (hookableName == "beer")
            {
                _beersCollected++;
            }
        }
    }
}
