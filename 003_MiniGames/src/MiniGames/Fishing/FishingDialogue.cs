/*
 * Starts Yarn dialogue in reaction to catches, and advances the current line a while after the
 * hook enters water. A catch bumps a per-type counter and starts the node named by type and count,
 * if the dialogue runner has one. Each water hit restarts a timer that calls Next after
 * dialogueHangTime.
 */
using System.Collections;
using UnityEngine;
using Yarn.Unity;

namespace MiniGames.Fishing
{
    public class FishingDialogue : MonoBehaviour
    {
        public float dialogueHangTime = 2;

        private int _crabCount = 0;
        private int _beerCount = 0;
        private int _bootCount = 0;
        private int _fishCount = 0;

        private DialogueRunner dialogueRunner;

        private void Awake()
        {
            dialogueRunner = DialogueElk.instance.dialogueRunner;
        }

        #region Unity Methods

        private void OnEnable()
        {
            FishingHookable.OnCatch += HandleCatch;
            FishingHook.OnHitWater += HandleHitWater;
        }

        private void OnDisable()
        {
            FishingHookable.OnCatch -= HandleCatch;
            FishingHook.OnHitWater -= HandleHitWater;
        }

        #endregion

        private void HandleCatch(string type)
        {
            // Stopping coroutines cancels a pending advance from an earlier water hit, so that
            // advance can't skip past the dialogue this catch starts.
            StopAllCoroutines();

            int count = 0;

            switch (type)
            {
                case "crab":
                    _crabCount++;
                    count = _crabCount;
                    break;

                case "beer":
                    _beerCount++;
                    count = _beerCount;
                    break;

                case "boot":
                    _bootCount++;
                    count = _bootCount;
                    break;

                case "fish":
                    _fishCount++;
                    count = _fishCount;
                    break;
            }

            // Node names join type and count, so the third crab looks for crab3. An unrecognised
            // type leaves count at 0 and looks for that type followed by 0.
            if (dialogueRunner.NodeExists(type + count.ToString()))
            {
                dialogueRunner.StartDialogue(type + count.ToString());
            }
        }

        private void HandleHitWater()
        {
            StopAllCoroutines();
            StartCoroutine(NextDialogueCr());
        }

        private IEnumerator NextDialogueCr()
        {
            yield return new WaitForSeconds(dialogueHangTime);
            DialogueUIElk.instance.Next();
        }
    }
}
