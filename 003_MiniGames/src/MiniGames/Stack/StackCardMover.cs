/*
 * Tweens a card's world position with DOTween and plays audio events, choosing duration, easing
 * and sound from a string type. The deck, stack and hand durations grow with travel distance,
 * while stackSort and playerHand use a fixed 0.2 s. The card is reparented at once, while its
 * tween is still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Stack
{
    public class StackCardMover : MonoBehaviour
    {
        /// <summary>
        /// A null or unlisted type starts no tween and only reparents the card. At distance 10,
        /// deck takes 0.1 × 10 = 1 s, stack takes 0.18 × 10 × 0.5 = 0.9 s and hand takes 0.2 × 10 ×
        /// 0.2 = 0.4 s.
        /// </summary>
        public void MoveCard(StackCardBehaviour card, Vector3 targetPosition, Transform newParent, string type)
        {

            float duration = 1f;

            if (type != null)
            {
                switch (type)
                {
                    case "deck":
                        duration = 0.1f * Vector3.Distance(card.transform.position, targetPosition);

                        // Random.Range with ints excludes the upper bound, so the tilt is a whole
                        // degree from -5 to 4.
                        card.transform.DORotate(new Vector3(0, 0, Random.Range(-5, 5)), 0.2f);
                        PlayCardSound("gelkStack_cardTransfer");
                        card.transform.DOMove(targetPosition, duration).SetEase(Ease.InOutCubic);

                        break;

                    case "stack":

                        duration = 0.18f * (Vector3.Distance(card.transform.position, targetPosition)*0.5f);

                        PlayCardSound("gelkStack_handMoveSoft");
                        // The receive sound is chained to the tween's completion, so it plays when
                        // the card lands rather than when it starts moving.
                        card.transform.DOMove(targetPosition, duration).SetEase(Ease.InOutCubic).OnComplete(PlayReceiveSound);

                        break;

                    case "stackSort":

                        duration = 0.2f;

                        card.transform.DOMove(targetPosition, duration).SetEase(Ease.InOutCubic).OnComplete(PlayReceiveSound);

                        break;

                    case "hand":
                        duration = 0.2f * (Vector3.Distance(card.transform.position, targetPosition) * 0.2f);
                        PlayCardSound("gelkStack_cardTransfer");
                        card.transform.DOMove(targetPosition, duration).SetEase(Ease.InOutCubic);

                        break;

                    case "playerHand":

                        duration = 0.2f;

                        card.transform.DOMove(targetPosition, duration).SetEase(Ease.InOutCubic);

                        break;
                }
            }

            

            

            // SetParent keeps world position by default, so the world-space move already running
            // is not disturbed.
            card.transform.SetParent(newParent);
        }

        public void PlayReceiveSound()
        {
            PlayCardSound("gelkStack_cardReceive");
        }
        public void PlayHandMoveSound()
        {
            PlayCardSound("gelkStack_handMoveSoft");
        }

        /// <summary>
        /// Every card sound goes through Audio.Event by event name.
        /// </summary>
        public void PlayCardSound(string eventName) {
            Audio.Event(eventName);
        }
    }
}
