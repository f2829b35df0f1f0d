/*
 * Runs a turn-based card game in which the player's hand and several NPC hands take turns adding
 * card values to a shared stack total. A hand that pushes the total above beerStackMax with a card
 * that does not skip loses a life. After that, the stack is cleared and the hand is dealt again.
 * StartGame sets lives, deals from the deck and plays instructions on the first game. It then
 * alternates playerTurn and NPCTurns until the player or every NPC is out. FinishGame plays
 * closing dialogue, and EndScene reports the result to the launcher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;

namespace MiniGames.Stack
{
	public class StackGameManager: SceneRunner
	{

		public StackDeckBehaviour deckBehaviour;
		public StackHandBehaviour[] handBehaviours;
		public StackPlayerBehaviour playerHand;
		public StackStackBehaviour gelkStack;
		public StackScoreTracker scoreTracker;
		public StackDialogue stackDialogue;
		/// <summary>
		/// Shared running total of the stack. AddCardToStackValue raises it and ClearStack resets
		/// it to 0.
		/// </summary>
		[HideInInspector] public int gelkStackCounter;
		[Range(1, 30)]public int beerStackMax;
		/// <summary>
		/// Last total sent to the score tracker, so UpdateScore skips redundant updates.
		/// </summary>
		private int gelkStackCounterMemory;
		public int playerLives;
		/// <summary>
		/// Set by playerTurn when the player loses a life but stays in the game, so StartGame gives
		/// an immediate extra turn.
		/// </summary>
		private bool playerLostThisRound;
		/// <summary>
		/// True only when the instructions were shown. It adds a one-time 0.5 second pause before
		/// the first input is read.
		/// </summary>
		private bool firstRoundFirstGame = false;
		public string didPlayBeforeyarnVariable = "$_playedBefore"; // name of yarn variable

	public void Start ()
		{
			StartCoroutine(StartGame());
		}

		IEnumerator StartGame()
		{
			playerHand.lives = playerLives;
			playerHand.SetupLives();
		for (int i = 0; i < handBehaviours.Length; i++)
				{
					handBehaviours[i].lives = playerLives;
					handBehaviours[i].SetupLives();
				}
			yield return deckBehaviour.Initialize();
			yield return new WaitForSeconds(1f);
			deckBehaviour.ShuffleAndPlace();

			yield return new WaitForSeconds(0.5f);

			yield return playerHand.DrawCardsFrom(deckBehaviour);

			for (int i = 0; i < handBehaviours.Length; i++)
				{
				yield return handBehaviours[i].DrawCardsFrom(deckBehaviour);
				}

			// Instructions play only when the yarn variable named by didPlayBeforeyarnVariable is
			// not true.
			if (!VariableStorageElk.instance.GetValue(didPlayBeforeyarnVariable).AsBool)
			{
				firstRoundFirstGame = true;
				yield return StartCoroutine(stackDialogue.Instructions());
				DialogueUIElk.instance.Next();
				yield return new WaitForSeconds(0.2f);
			}
			DialogueUIElk.instance.Next();

			while (!HasFriggWon())
		{
			
				yield return playerTurn();

				// After losing a life, the player plays again, onto the freshly cleared stack.
				if (playerLostThisRound && !playerHand.lost)
				{
					yield return playerTurn();
				}

			if (playerHand.lost)
					break;
				
			yield return NPCTurns();
		}

			// HasFriggWon is checked again because the loop may have ended through the player
			// losing.
			StartCoroutine(FinishGame(HasFriggWon()));
		}

		/// <summary>
		/// Returns true only when every NPC hand is marked lost, and also when there are no NPC
		/// hands.
		/// </summary>
		bool HasFriggWon()
		{
			for (int i = 0; i < handBehaviours.Length; i++)
			{
				if (!handBehaviours[i].lost)
					return false;
			}

			return true;
		}

		IEnumerator FinishGame(bool friggWon)
		{
			if (friggWon)
			{
				yield return StartCoroutine(stackDialogue.FriggWonGame());
			}
			else
			{
				yield return StartCoroutine(FindOtherWinner());
			}

			EndScene();
		}

		protected override void EndScene ()
		{
			OnSceneEnd?.Invoke();
			PartyGameLauncher.instance.CloseGelkStack(HasFriggWon());
		}

	IEnumerator playerTurn()
		{
			bool cardSelected = false;
			int selectedCard = 0;
			playerLostThisRound = false;

			// Selection starts on slot 0. Left and right input move it within 0 to 3, and each
			// move waits 0.2 seconds so a held stick does not skip slots.
			playerHand.HighlightCard(selectedCard);

			if (firstRoundFirstGame == true)
			{
				yield return new WaitForSeconds(0.5f);
				firstRoundFirstGame = false;
			}
			while (!cardSelected)
			{
				if (Rewired.ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL") < 0)
				{
					if (selectedCard > 0)
					{
						selectedCard -= 1;
						playerHand.HighlightCard(selectedCard);
					}
					yield return new WaitForSeconds(0.2f);
				}

				if (Rewired.ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL") > 0)
				{
					if (selectedCard < 3)
					{
						selectedCard += 1;
						playerHand.HighlightCard(selectedCard);
					}
					yield return new WaitForSeconds(0.2f);
				}

				if (Rewired.ReInput.players.GetPlayer(0).GetButton("A"))
				{
					StackCardBehaviour playedCard = playerHand.PlayerTurn(selectedCard);
					playerHand.PlayCardVisual();
					yield return AddCardToStackValue(playedCard);
					bool skip = playedCard.card.skips;

					// Example: with beerStackMax 21 and a total of 19, a value-4 card gives 23,
					// which is over 21, so a life is lost. Reaching exactly 21 is safe, and a
					// skipping card is always safe.
					if (gelkStackCounter > beerStackMax && skip == false)
					{
						playerHand.lives--;
						yield return playerHand.RemoveLifeVisual();
						if (playerHand.lives < 1)
						{
							StartCoroutine(stackDialogue.FriggLostGame());

							playerHand.lost = true;
						}
						else
						{
							StartCoroutine(stackDialogue.LostLife(3));
						}

						yield return new WaitForSeconds(1f);

						yield return ClearStack();

						yield return new WaitForSeconds(1f);
					yield return deckBehaviour.ClearPlayerHand(playerHand);
					yield return new WaitForSeconds(1f);
					if (!playerHand.lost)
						{
							playerLostThisRound = true;
						}
					}
				// The replacement draw happens only while the player is still in. The turn ends
				// whenever A is pressed.
				if (!playerHand.lost)
					yield return playerHand.DrawCardsFrom(deckBehaviour);
					cardSelected = true;
				}
				// Waits one frame between input polls.
				yield return null;
			}
		}

		IEnumerator NPCTurns()
		{
		for (int i = 0; i < handBehaviours.Length; i++)
		{
			if (!handBehaviours[i].lost)
			{

				yield return new WaitForSeconds(1f);
				StackCardBehaviour playedCard = handBehaviours[i].NpcTurn();
				handBehaviours[i].PlayCardVisual();
				yield return AddCardToStackValue(playedCard);

				bool skip = playedCard.card.skips;



				if (gelkStackCounter > beerStackMax && skip == false)
				{

					handBehaviours[i].lives--;
					yield return handBehaviours[i].RemoveLife();
					if (handBehaviours[i].lives < 1)
					{
						handBehaviours[i].lost = true;
						StartCoroutine(stackDialogue.LostGame(i));
					} else
					{
						StartCoroutine(stackDialogue.LostLife(i));
					}
					yield return new WaitForSeconds(1f);

					yield return ClearStack();

					yield return new WaitForSeconds(0.4f);

					yield return deckBehaviour.KillNPC(handBehaviours[i]);

					yield return new WaitForSeconds(0.5f);

					// A surviving NPC is dealt a new hand and plays again at once onto the empty
					// stack.
					if (!handBehaviours[i].lost)
					{
						yield return handBehaviours[i].DrawCardsFrom(deckBehaviour);
						yield return new WaitForSeconds(0.5f);
						StackCardBehaviour playedCard2 = handBehaviours[i].NpcTurn();
						handBehaviours[i].PlayCardVisual();
						yield return AddCardToStackValue(playedCard2);
					} else
					{
						handBehaviours[i].NpcLost();

						for (int j = 0; j < handBehaviours.Length; j++)
						{
							// Every hand's stupidFactor doubles, lost hands included, once for
							// each NPC eliminated.
							handBehaviours[j].stupidFactor *= 2f;
							Debug.Log("Decreased intelligence of player " + handBehaviours[j]);
						}
					}
				}
				// Refills the NPC's hand after its play.
				if (!handBehaviours[i].lost)
				{
					StartCoroutine(handBehaviours[i].KeepHandInPlace());
					yield return handBehaviours[i].DrawCardsFrom(deckBehaviour);
				}
			}
		}
		}

		IEnumerator AddCardToStackValue(StackCardBehaviour playedCard)
		{
			gelkStack.AddToStack(playedCard);
			gelkStackCounter += playedCard.card.value;
			UpdateScore();
			// The memory is updated after UpdateScore, so the tracker sees each change in the
			// total.
			gelkStackCounterMemory = gelkStackCounter;
			yield return new WaitForSeconds(0.5f);
		}

		IEnumerator ClearStack()
		{
			gelkStackCounter = 0;
			yield return gelkStack.ClearStack();
			UpdateScore();
		}

		public void UpdateScore()
		{
			if (gelkStackCounter != gelkStackCounterMemory)
			{
				scoreTracker.ScoreUpdate(gelkStackCounter);
			}
		}

	/// <summary>
	/// Filled by FindOtherWinner with the NPC hands that have not lost. The win dialogue plays only
	/// when exactly one remains.
	/// </summary>
	public List<StackHandBehaviour> playersLeft = new List<StackHandBehaviour>();
	IEnumerator FindOtherWinner()
	{
		for (int i = 0; i < handBehaviours.Length; i++)
		{
			if (!handBehaviours[i].lost)
			{
				playersLeft.Add(handBehaviours[i]);
			}
		}

		if (playersLeft.Count == 1)
		{
			yield return StartCoroutine(stackDialogue.WonGame(playersLeft[0].name));
		}
	}


}
}
