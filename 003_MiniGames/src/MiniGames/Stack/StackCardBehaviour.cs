/*
 * Shows one card as a sprite picked from an inspector array by the card's value, plus an optional
 * text overlay, and keeps that text drawn just above the sprite. Initialize stores the card data
 * but always shows sprite 7 with the text hidden. InitializePlay shows the face that matches the
 * value. The deck calls Initialize on every card it takes in, and both deck and hand call
 * UpdateSorting to stack cards in draw order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace MiniGames.Stack
{
    public class StackCardBehaviour : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;
        public Sprite[] cardSprite;
        public StackCardClass card;
        public TextMeshPro text;

        public void Initialize(StackCardClass cardClass)
        {
            card = cardClass;
            text.gameObject.SetActive(false);
            spriteRenderer.sprite = cardSprite[7];
        }

        /// <summary>
        /// Sets the face from card.value, so cardSprite needs entries 0 to 6 here. The value -1,
        /// and any value not listed, leaves both sprite and text as they were.
        /// </summary>
        public void InitializePlay(StackCardClass cardClass) {
            card = cardClass;
            switch (card.value)
            {

                case 0:
                    spriteRenderer.sprite = cardSprite[0];
                    text.gameObject.SetActive(true);
                    text.color = new Color32(238, 212, 0, 218);
                    break;

                // Value 1 has two faces: sprite 1 with no text, or, when skips is set, sprite 6
                // with tinted text.
                case 1:
                    if (!card.skips)
                    {
                        spriteRenderer.sprite = cardSprite[1];
                        text.gameObject.SetActive(false);
                    }

                    else
                    {
                        spriteRenderer.sprite = cardSprite[6];
                        text.gameObject.SetActive(true);
                        text.color = new Color32(255, 239, 0, 189);
                    }
                    break;

                case 2:
                    spriteRenderer.sprite = cardSprite[2];
                    text.gameObject.SetActive(false);

                    break;

                case 3:
                    spriteRenderer.sprite = cardSprite[3];
                    text.gameObject.SetActive(false);

                    break;

                case 4:
                    spriteRenderer.sprite = cardSprite[4];
                    text.gameObject.SetActive(false);

                    break;


                case -2:
                    spriteRenderer.sprite = cardSprite[5];
                    text.gameObject.SetActive(false);

                    break;

                case -1:
                    break;

            }
        }

        /// <summary>
        /// Doubles the order so each card owns two slots, its sprite at 2n and its text at 2n+1.
        /// For n = 3 the sprite gets 6 and the text 7, so the next card's sprite at 8 covers both.
        /// </summary>
        public void UpdateSorting(string sortingLayer, int sortingOrder)
        {
            spriteRenderer.sortingLayerName = sortingLayer;
            spriteRenderer.sortingOrder = sortingOrder * 2;
            // The layer is copied by ID from the renderer, so the text always shares the sprite's
            // layer.
            text.sortingLayerID = spriteRenderer.sortingLayerID;
            text.sortingOrder = spriteRenderer.sortingOrder + 1;
        }
    }
}
