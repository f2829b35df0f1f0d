/*
 * Fills a deck over several frames from a table of counts. InitDeck makes one template per card
 * kind, then for each kind spawns that many cards from the prefab and passes each to the deck's
 * Add, which stores it and tweens it into place. It yields once per card, so a deck of 40 cards
 * takes 40 frames to build.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.Stack
{
    public class StackCardUtilClass : MonoBehaviour
    {
        public GameObject cardPrefab;

        /// <summary>
        /// cards needs at least seven entries, read in this order: ones, twos, threes, fours,
        /// minus, skip, skip-add. A count of zero skips that kind, and {2, 0, 0, 0, 0, 0, 1} makes
        /// two value-1 cards and then one skip-add card.
        /// </summary>
        public IEnumerator InitDeck(int[] cards, StackDeckBehaviour deck) {


            StackCardClass oneCard = new StackCardClass(1, false);
            StackCardClass twoCard = new StackCardClass(2, false);
            StackCardClass threeCard = new StackCardClass(3, false);
            StackCardClass fourCard = new StackCardClass(4, false);
            StackCardClass minusCard = new StackCardClass(-2, false);
            // The last two kinds carry skips: value 0, and value 1, which InitializePlay shows
            // with sprite 6.
            StackCardClass skipCard = new StackCardClass(0, true);
            StackCardClass skipAddCard = new StackCardClass(1, true);

            // Every card of one kind is created from the same template object.
            for (int i = 0; i < cards[0]; i++)
            {

                deck.Add(CreateCard(oneCard));
                yield return null;


            }

            for (int i = 0; i < cards[1]; i++)
            {

                deck.Add(CreateCard(twoCard));
                yield return null;


            }
            for (int i = 0; i < cards[2]; i++)
            {

                deck.Add(CreateCard(threeCard));
                yield return null;


            }

            for (int i = 0; i < cards[3]; i++)
            {

                deck.Add(CreateCard(fourCard));
                yield return null;


            }

            for (int i = 0; i < cards[4]; i++)
            {

                deck.Add(CreateCard(minusCard));
                yield return null;


            }

            for (int i = 0; i < cards[5]; i++)
            {

                deck.Add(CreateCard(skipCard));
                yield return null;


            }

            for (int i = 0; i < cards[6]; i++)
            {

                deck.Add(CreateCard(skipAddCard));
                yield return null;


            }
        }

        /// <summary>
        /// Spawns the card at this utility's position, so the tween in Add starts from here.
        /// </summary>
        StackCardBehaviour CreateCard(StackCardClass cardClass)
        {
        
            StackCardBehaviour card = Instantiate(cardPrefab).GetComponent<StackCardBehaviour>();
            card.Initialize(cardClass);
            card.transform.position = transform.position;

            

            return card;
        }


    }
}
