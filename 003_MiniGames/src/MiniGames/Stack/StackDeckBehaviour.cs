/*
 * Holds the draw pile as a list whose last entry is the top card, and lays the cards out as a
 * shifted stack. Cards enter through Add, either one at a time from InitDeck or in bulk when a
 * hand is cleared, and leave through Draw. Each entering card is reset to its sprite-7 face,
 * sorted onto the Background layer and tweened to the deck. Clearing a hand returns its cards one
 * every 0.1 s, empties the hand list, waits, then shuffles and re-lays the whole pile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Stack
{
    public class StackDeckBehaviour : MonoBehaviour
    {
        [HideInInspector]
        public List<StackCardBehaviour> deckedCards = new List<StackCardBehaviour>();
        public StackCardUtilClass cardUtility;
        public StackCardMover cardMover;
        [Header("Cards")]

        [Range(0, 50)]
        public int ones;
        [Range(0, 50)]
        public int twos;
        [Range(0, 50)]
        public int threes;
        [Range(0, 50)]
        public int fours;
        [Range(0, 50)]
        public int minusCards;
        [Range(0, 50)]
        public int skips;
        [Range(0, 50)]
        public int skipAdds;

        [Header("Card placement")]
        public Vector3 cardShiftedFactor;

        /// <summary>
        /// Counts go to InitDeck in this fixed order. Yielding on it lets a caller wait until every
        /// card has been created.
        /// </summary>
        public IEnumerator Initialize()
        {
            int[] cards = { ones, twos, threes, fours, minusCards, skips, skipAdds };

            yield return cardUtility.InitDeck(cards, this);
            
                
        }

        /// <summary>
        /// The offset uses the count after adding, so the first card sits at 1 × cardShiftedFactor
        /// and the fifth at 5 ×.
        /// </summary>
        public void Add(StackCardBehaviour card)
        {
            deckedCards.Add(card);
            card.Initialize(card.card);
            StartCoroutine(DelayedSorting(card));
            cardMover.MoveCard(card, transform.position + ((cardShiftedFactor) * deckedCards.Count), transform, "deck");
        }

        /// <summary>
        /// Reads deckedCards.Count after the 0.05 s wait, so the order reflects the pile size at
        /// that moment, doubled by UpdateSorting.
        /// </summary>
        IEnumerator DelayedSorting(StackCardBehaviour card) {

            yield return new WaitForSeconds(0.05f);

            card.UpdateSorting("Background", deckedCards.Count);
        }

        /// <summary>
        /// Moves a random remaining card into a new list until none are left, giving a random
        /// order. With 3 cards it picks from 3, then from 2, then takes the last 1.
        /// </summary>
        public void ShuffleAndPlace()
        {
            List<StackCardBehaviour> cache = new List<StackCardBehaviour>();

            for (int i = deckedCards.Count; i > 0; i--)
            {

                int randomNumber = UnityEngine.Random.Range(0, deckedCards.Count);
                cache.Add(deckedCards[randomNumber]);
                deckedCards.RemoveAt(randomNumber);


            }

            deckedCards = cache;

            KeepDeckInPlace();
        }

        /// <summary>
        /// Re-lays every card by index: index 0 sits at the deck's position with order 0, and
        /// higher indices are shifted further and drawn above, so the last card lies on top.
        /// </summary>
        public void KeepDeckInPlace()
        {

            for (int i = 0; i < deckedCards.Count; i++)
            {
                deckedCards[i].Initialize(deckedCards[i].card);

                deckedCards[i].UpdateSorting("Background", i);

                cardMover.MoveCard(deckedCards[i], transform.position + ((cardShiftedFactor) * (i)), transform, "deck");
                
            }

                transform.DOPunchRotation(new Vector3(0, 0, 10), 0.3f, 10, 0);
                Audio.Event("gelkStack_deckShuffle", gameObject, false);


        }

        /// <summary>
        /// Takes the last card, the one drawn on top. On an empty pile the index is -1 and the list
        /// throws.
        /// </summary>
        public StackCardBehaviour Draw()
        {

            StackCardBehaviour card = deckedCards[deckedCards.Count - 1];
            deckedCards.RemoveAt(deckedCards.Count - 1);

            return card;

        }

        /// <summary>
        /// The hand list is cleared only after the loop, because Add leaves the cards in the hand.
        /// The pile is shuffled 0.6 s later.
        /// </summary>
        public IEnumerator KillNPC(StackHandBehaviour npc)
        {
            npc.ReturnCardVisual();
            for (int i = 0; i < npc.hand.Count; i++)
            {

                
                Add(npc.hand[i]);
                yield return new WaitForSeconds(0.1f);

            }
            npc.hand.RemoveRange(0, npc.hand.Count);
            yield return new WaitForSeconds(0.6f);
            ShuffleAndPlace();
        }
        public IEnumerator ClearPlayerHand(StackPlayerBehaviour player)
        {
            Debug.Log("killplayerhand");
            for (int i = 0; i < player.hand.Count; i++)
            {
                
                // The hand gesture is repeated once for every card returned.
                player.ReturnCardVisual();
                Add(player.hand[i]);
                yield return new WaitForSeconds(0.1f);

            }
            player.hand.RemoveRange(0,player.hand.Count);
            yield return new WaitForSeconds(0.3f);
            ShuffleAndPlace();
        }


    }
}
