/*
 * Manages the player's hand of cards and life icons in the stack game. It draws cards from a deck,
 * lays them out in a row, animates the hand sprite, and removes a chosen card for play. Cards are
 * positioned and sorted through cardMover, and KeepCardsInPlace re-lays the whole hand after
 * additions and highlights. SetupLives takes the life icons from lifeContainer's children, and
 * RemoveLifeVisual marks one as spent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Stack
{
    public class StackPlayerBehaviour : MonoBehaviour
    {
        [HideInInspector]
        public List<StackCardBehaviour> hand = new List<StackCardBehaviour>();
        public StackCardMover cardMover;
        public StackGameManager gameCode;
        public GameObject handSprite;
        public GameObject deck;

        public int lives;
        public bool lost;

        public GameObject lifeContainer;
        public GameObject[] visualLives;

        public ParticleSystem particlePuff;

        [Header("Card placement")]
        public float handPlacementFactor;
        public Transform friggThumb;
        public Vector3 thumbPushAngle;

        public Sprite[] lifeSprites;

        /// <summary>
        /// Draws one card every 0.2 seconds until the hand holds four; a hand already holding four
        /// or more draws nothing.
        /// </summary>
        public IEnumerator DrawCardsFrom(StackDeckBehaviour deckBehaviour)
        {
            while (hand.Count < 4)
            {
                Add(deckBehaviour.Draw());
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Adds a card to the player's hand, using all the relevant drawing and animation infrastructure.
        /// </summary>
        public void Add(StackCardBehaviour card)
        {
            // The card joins the list before KeepCardsInPlace, so it is laid out with the rest.
            hand.Add(card);
            card.InitializePlay(card.card);
            ReceiveCardVisual();
            KeepCardsInPlace();
            cardMover.PlayCardSound("gelkStack_cardTransfer");
        }


        public void ReceiveCardVisual()
        {
            handSprite.transform.DOComplete();
            handSprite.transform.DOPunchRotation(new Vector3(0, 0, 5), 0.3f, 2, 1);
            // The punch is a hundredth of the hand-to-deck offset, so it grows with distance: a
            // deck 5 units away gives 0.05. Receiving pushes away from the deck, and
            // ReturnCardVisual pushes toward it.
            Vector3 punchtVector = deck.transform.position - handSprite.transform.position;
            handSprite.transform.DOPunchPosition(punchtVector * -0.01f, 0.2f, 2, 0f);
        }

        public void ReturnCardVisual()
        {
            handSprite.transform.DOComplete();
            handSprite.transform.DOPunchRotation(new Vector3(0, 0, 5), 0.3f, 2, 1);
            Vector3 punchtVector = deck.transform.position - handSprite.transform.position;
            handSprite.transform.DOPunchPosition(punchtVector * 0.01f, 0.2f, 2, 0f);
        }

        public void HighlightCard(int cardIndex)
        {
            cardMover.PlayHandMoveSound();
            // Re-laying the hand first sends any earlier highlighted card back toward the row. The
            // lift of 0.45 is measured from the chosen card's current height.
            KeepCardsInPlace();
            StackCardBehaviour highlightedCard = hand[cardIndex];
            handSprite.transform.DOComplete();
            handSprite.transform.DOPunchRotation(new Vector3(0, 0, 2.3f), 0.3f, 0, 1);
            hand[cardIndex].transform.DOMoveY(highlightedCard.transform.position.y + 0.45f, 0.2f);
        }

        public StackCardBehaviour PlayerTurn(int selectedCard)
        {
            // Removes and returns the card at selectedCard without re-laying the hand; the index
            // must lie within the hand.
            StackCardBehaviour cardToPlay = hand[selectedCard];
            hand.RemoveAt(selectedCard);
            return cardToPlay;
        }

        public void KeepCardsInPlace()
        {
            for (int i = 0; i < hand.Count; i++)
            {
                StackCardBehaviour card = hand[i];

                card.UpdateSorting("Foreground", i);
                // Card i is placed i times handPlacementFactor to the right of this object, with
                // sorting order i. With a factor of 0.8, the third card sits 1.6 units right.
                cardMover.MoveCard(card, transform.position + new Vector3(i, 0, 0) * handPlacementFactor, handSprite.transform, "playerHand");
            }
        }

        public void PlayCardVisual()
        {
            handSprite.transform.DOPunchPosition(Vector3.up * 0.5f, 0.5f, 3, 1);
        }

        public IEnumerator RemoveLifeVisual()
        {
            // The icon at index lives is marked, so with lives at 2 the third icon tears.
            // lifeSprites[1] is the spent look.
            particlePuff.transform.position = visualLives[lives].transform.position;
            particlePuff.Play();

            Audio.Event("gelkStack_lifeTear", this.gameObject);

            visualLives[lives].transform.DOPunchScale(new Vector3(1.3f, 1.3f, 1f), 0.3f, 1, 0.0f);
            visualLives[lives].transform.DOShakePosition(0.3f, 0.1f, 25, 90, false, false);
            visualLives[lives].GetComponent<SpriteRenderer>().sprite = lifeSprites[1];

            yield return null;
        }

        public void SetupLives()
        {
            // Takes the first lives children of lifeContainer into visualLives and shows each with
            // lifeSprites[0]; visualLives needs at least lives slots.
            for (int i = 0; i < lives; i++)
            {
                visualLives[i] = lifeContainer.transform.GetChild(i).gameObject;
                visualLives[i].GetComponent<SpriteRenderer>().sprite = lifeSprites[0];
            }
        }
    }
}
