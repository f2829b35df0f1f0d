/*
 * Runs one seat at the table. The seat has a hand of cards laid out from this object, a hand
 * sprite that punches toward the deck or the stack, and a row of life icons. DrawCardsFrom refills
 * the hand to four cards from the deck through Add, which sorts and tweens each card. NpcTurn
 * picks and removes a card using the manager's stack counter and limit. SetupLives prepares the
 * icons, and RemoveLife swaps the icon at the current lives index to the spent sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Stack
{
    public class StackHandBehaviour : MonoBehaviour
    {
        public string name;
        public StackGameManager gameCode;
        public StackCardMover cardMover;
        public Transform handSprite;
        public Transform stack;
        public Transform deck;
        public GameObject lifeContainer;
        public GameObject[] visualLives;
        public ParticleSystem particlePuff;
        public int lives;
        public Sprite[] lifeSprites;
        public bool lost;
        [Range(0, 10)]
        public float stupidFactor;
        public bool isLeftPlayer;

        public List<StackCardBehaviour> hand = new List<StackCardBehaviour>();

        [Header("Card placement")]
        public Vector3 cardShiftedFactor;


        /// <summary>
        /// Draws one card every 0.2 s until the hand holds four. The deck must hold enough cards,
        /// since Draw on an empty pile throws.
        /// </summary>
        public IEnumerator DrawCardsFrom(StackDeckBehaviour deckBehaviour)
        {
            while (hand.Count < 4)
            {

                Add(deckBehaviour.Draw());
                

              
                yield return new WaitForSeconds(0.2f);



            }
            


        }

        public void Add(StackCardBehaviour card)
        {

            
            string layer;
            if (isLeftPlayer)
                layer = "Foreground";
            else
                layer = "Foreground";

            // The sort index is the count before adding, so the first card gets 0. The position
            // uses the count after adding, so the first card sits at 1 × cardShiftedFactor,
            // matching i + 1 in KeepHandInPlace.
            card.UpdateSorting(layer, hand.Count);

            hand.Add(card);



            cardMover.MoveCard(card, transform.position + ((cardShiftedFactor) * hand.Count), transform, "hand");
            ReturnCardVisual();


        }

        /// <summary>
        /// Only re-lays hands of three or more cards. It writes the sprite order directly as i,
        /// without UpdateSorting, so the text order stays as it was.
        /// </summary>
        public IEnumerator KeepHandInPlace()
        {
            if (hand.Count >= 3)
            {
                for (int i = 0; i < hand.Count; i++)
                {

                    hand[i].spriteRenderer.sortingOrder = (i);
                    cardMover.MoveCard(hand[i], transform.position + ((cardShiftedFactor) * (i + 1)), transform, "hand");


                }
            }

            yield return null;
        }

        /// <summary>
        /// Needs at least four cards in hand, and by default plays one of the first four at random.
        /// When the counter is above 5 and the roll beats stupidFactor, it plays the highest value
        /// not above beerStackMax minus the counter. If no card fits, the random pick stands.
        /// </summary>
        public StackCardBehaviour NpcTurn()
        {
            StackCardBehaviour toReturn;

            int upperLimit = gameCode.beerStackMax - gameCode.gelkStackCounter;
            int lowerLimit = -100;
            int cardIndex = Random.Range(0, 4);

            float rng = Random.Range(0f, 10f);

            if (gameCode.gelkStackCounter > 5 && rng > stupidFactor )
            {
                for (int i = 0; i < 4; i++)
                {

                    // With max 10 and counter 7 the limit is 3. For a hand of {4, 2, -2, 3}: 4 is
                    // too high, 2 is kept, -2 is lower than 2, and 3 replaces 2, so index 3 is
                    // played.
                    if (hand[i].card.value > lowerLimit && hand[i].card.value <= upperLimit)
                    {

                        lowerLimit = hand[i].card.value;
                        cardIndex = i;
                    }
                }

                
            }

            toReturn = hand[cardIndex];
            hand.Remove(toReturn);

            return toReturn;

        }

        public void PlayCardVisual()
        {
            
            Vector3 direction = stack.transform.position - handSprite.transform.position;



            // Punches a fifth of the way toward the stack and springs back.
            handSprite.DOPunchPosition(direction * 0.2f, 0.5f, 5, 1, false);

        }

        public void ReceiveCardVisual()
        {

            // DOComplete finishes any running tween first, so punches do not pile up and drift the
            // sprite.
            handSprite.DOComplete();

            Vector3 direction = deck.transform.position - handSprite.transform.position;

            // The negative factor makes a small recoil away from the deck.
            handSprite.DOPunchPosition(direction * -0.01f, 0.4f, 2, 0, false);

        }

        public void ReturnCardVisual()
        {

            handSprite.DOComplete();
            Vector3 direction = deck.transform.position - handSprite.transform.position;

            handSprite.DOPunchPosition(direction * 0.03f, 0.5f, 2, 0, false);

        }

        /// <summary>
        /// visualLives[lives] must exist, so lives has to be below the array length when this runs.
        /// The icon at that index gets lifeSprites[1].
        /// </summary>
        public IEnumerator RemoveLife()
        {
            particlePuff.transform.position = visualLives[lives].transform.position;
            particlePuff.Play();
            Audio.Event("gelkStack_lifeTear");
            visualLives[lives].transform.DOPunchScale(new Vector3(1.3f, 1.3f, 1), 0.3f, 1, 0);

            visualLives[lives].transform.DOShakePosition(0.3f, 0.1f, 25, 90, false, false);

            visualLives[lives].GetComponent<SpriteRenderer>().sprite = lifeSprites[1];

            yield return null;
        }

        public void NpcLost()
        {

            handSprite.DOLocalMove(new Vector3(0, 10, 0), 2.3f, false);
            
        }

        /// <summary>
        /// Takes the first lives children of lifeContainer as icons, in child order. visualLives
        /// must already hold at least lives slots, and the container must have that many children.
        /// </summary>
        public void SetupLives() {
            for (int i = 0; i < lives; i++)
            {

                visualLives[i] = lifeContainer.transform.GetChild(i).gameObject;
                visualLives[i].GetComponent<SpriteRenderer>().sprite = lifeSprites[0];

            }
        }
    }
}
