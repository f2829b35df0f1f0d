/*
 * Player's drinking-game character, driven by a state machine. Input is read only while
 * controllable, which other code sets through SetControllable. Fire1–Fire4 reveal the matching
 * card, using the same index as the direction, moving through revealingCard to cardRevealed.
 * ResetCr hides the card through hidingCard back to passive.
 */
using UnityEngine;
using Rewired;
using System.Collections;
using DG.Tweening;

namespace MiniGames.Drinking
{
    public class DrinkingPlayer : DrinkingCharacter
    {
        public enum State
        {
            passive,
            controllable,
            revealingCard,
            cardRevealed,
            hidingCard
        }

        public State state { get; private set; }

        private float _currentAnimationSpeed;
        
        private void Update()
        {
            // Every state but controllable returns early, so only one card can be revealed per
            // controllable window.
            if(state == State.passive || state == State.revealingCard || state == State.cardRevealed || state == State.hidingCard) return;
            
            // Checks Fire1 to Fire4 in order; the first pressed wins, and the return skips the
            // rest that frame.
            for (var i = 0; i < 4; i++)
            {
                if (ReInput.players.GetPlayer(0).GetButtonDown("Fire" + (i + 1)))
                {
                    StartCoroutine(RevealCard(i, i, cardRevealEase, cardRevealTime));
                    return;
                }
            }
        }

        private void LateUpdate()
        {
            
        }

        public void SetControllable()
        {
            SetState(State.controllable);
        }

        public void SetPassive()
        {
            SetState(State.passive);
        }

        private void SetState(State newState)
        {
            state = newState;
        }

        protected override IEnumerator RevealCard(int cardNum, int directionNum, Ease ease, float time)
        {
            SetState(State.revealingCard);
            
            yield return base.RevealCard(cardNum, directionNum, ease, time);
            
            SetState(State.cardRevealed);
            // Precondition: SetAnimationSpeed has set a nonzero value, since
            // _currentAnimationSpeed starts at 0. At speed 1.5 the pause is 0.3 s.
            yield return new WaitForSeconds(0.45f / _currentAnimationSpeed);
        }

        protected override IEnumerator ResetCr(float animationSpeed)
        {
            SetState(State.hidingCard);

            _character.Look("Sue");
            
            yield return base.ResetCr(animationSpeed);
            
            SetState(State.passive);
        }

        /// <summary>
        /// Stored so the pause after a reveal scales with the same speed as the animation.
        /// </summary>
        public void SetAnimationSpeed(float value)
        {
            _currentAnimationSpeed = value;
            _character.SetAnimationSpeed(_currentAnimationSpeed);
        }
    }
}
