/*
 * Keeps the pile of played cards. Each card is laid out at an offset along cardShiftedFactor
 * according to its place in the list, and ClearStack sends every card back to the deck. cardMover
 * does the moving, and list order is pile order from bottom to top.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.Stack
{
    public class StackStackBehaviour : MonoBehaviour
    {
        public StackDeckBehaviour deckBehaviour;
        public List<StackCardBehaviour> stack = new List<StackCardBehaviour>();
        public StackCardMover cardMover;
        [Header("Card placement")]
        public Vector3 cardShiftedFactor;

        public Vector3 showLastCardsFactor;

        public void AddToStack(StackCardBehaviour cardToAdd)
        {
            // Existing cards are re-laid before the new one is added, so index i sits at i times
            // cardShiftedFactor with sorting order i. That order is one below the new card's order
            // of stack.Count.
            KeepStackInPlace();

            stack.Add(cardToAdd);
            cardToAdd.InitializePlay(cardToAdd.card);
            
            cardToAdd.UpdateSorting("Shadow", stack.Count);
            // The new card goes to its own index, where the next AddToStack keeps it.
            cardMover.MoveCard(cardToAdd, transform.position + (cardShiftedFactor * (stack.Count-1)), transform, "stack");
        }
        
        private void KeepStackInPlace()
        {
            for (int i = 0; i < stack.Count; i++)
            {
                StackCardBehaviour card = stack[i];
                card.UpdateSorting("Shadow", i);
                cardMover.MoveCard(card, transform.position + (cardShiftedFactor * (i)), transform, "stackSort");
            }
        }

        public IEnumerator ClearStack()
        {
            Audio.Event("gelkStack_stackClear");
            // The count is taken first because the loop shrinks the list. Cards go back top first,
            // one every 0.04 seconds.
            int currentStackCount = stack.Count;
            Debug.Log(currentStackCount);
            for (int j = 0; j < currentStackCount; j++)
            {
                deckBehaviour.Add(stack[stack.Count - 1]);
                stack.Remove(stack[stack.Count - 1]);
                yield return new WaitForSeconds(0.04f);
            }
        }

    }
}
