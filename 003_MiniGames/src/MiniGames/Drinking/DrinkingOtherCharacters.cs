/*
 * Drives the other characters in the drinking game, found by name in Start. Dance sets each
 * character's DrinkingGame animation value to direction + 1, or a random 1–4 on a miss, in bag
 * order with small random delays. Reset sets the value to 0, waits for the next
 * DrinkingGameController beat, then sets 5. Stop cancels everything and sets 0 at speed 1. Dance
 * and Reset stop any running coroutine first, so only the latest call's sequence plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.Drinking
{
    public class DrinkingOtherCharacters : MonoBehaviour
    {
        public string[] characterNames;
        
        private List<NpcCharacter> _characters = new List<NpcCharacter>();
        
        private void Start()
        {
            foreach (var name in characterNames)
            {
                _characters.Add(NpcCharacter.GetNpcCharacter(name));
            }
            
            // Replaced at the start of every SetAnimationInt run.
            _characterGrabbag = new GrabBag(_characters.Count);
        }

        public Coroutine Dance(int direction, float successRate, float animationSpeed)
        {
            StopAllCoroutines();
            // Maps direction 0–3 to animation values 1–4; direction 2 gives 3.
            return StartCoroutine(SetAnimationInt("DrinkingGame", direction + 1, 0.2f, successRate, animationSpeed));
        }

        public Coroutine Reset(float animationSpeed)
        {
            StopAllCoroutines();
            return StartCoroutine(ResetCr(animationSpeed));
        }
        
        private GrabBag _characterGrabbag;
        private IEnumerator SetAnimationInt(string animationParameter, int value, float delayRandom, float successRate, float animationSpeed)
        {
            _characterGrabbag = new GrabBag(_characters.Count);
            for (var i = 0; i < _characters.Count; i++)
            {
                //main direction is value - 1 (so between 0 and 3)
                //Set Success Rate
                var actualValue = Random.value < successRate ? value : Random.Range(1, 5);
                
                
                // Characters are set in the order the bag yields indices.
                var characterIndex = _characterGrabbag.Grab();
                _characters[characterIndex].SetAnimationInt(animationParameter, actualValue);
                _characters[characterIndex].SetAnimationSpeed(animationSpeed);
                
                // Waits up to delayRandom seconds after each character; a delay of 0, as ResetCr
                // passes, skips waiting.
                if(delayRandom != 0) yield return new WaitForSeconds(Random.value * delayRandom);
            }
        }

        private IEnumerator ResetCr(float animationSpeed)
        {
            var isReady = false;
            foreach (var npcCharacter in _characters)
            {
                npcCharacter.SetAnimationSpeed(animationSpeed);
            }
            // Run inline, so the beat wait starts only after every character has been set.
            yield return SetAnimationInt("DrinkingGame", 0, 0, 1f, animationSpeed);

            // Subscribed only for this wait and removed at the beat, so repeated or stopped resets
            // do not pile up handlers.
            System.Action onBeat = null;
            onBeat = () => { isReady = true; DrinkingGameController.OnBeat -= onBeat; };
            DrinkingGameController.OnBeat += onBeat;
            yield return new WaitUntil(() => isReady);

            foreach (var npcCharacter in _characters)
            {
                npcCharacter.SetAnimationInt("DrinkingGame", 5);
            }

            yield break;
        }

        public void Stop()
        {
            StopAllCoroutines();
            foreach (var npcCharacter in _characters)
            {
                npcCharacter.SetAnimationInt("DrinkingGame", 0); //0 is reset
                npcCharacter.SetAnimationSpeed(1);
            }
        }
    }
}
