/*
 * Runs the beer mini-game as one coroutine that serves four orders in a fixed sequence: a tutorial
 * order, then one order each for Jalrivo, Beth and Frigg. Each round starts an order on the
 * OrderMachine, starts that customer's dialogue node, and waits for a delivery. The
 * OrderMachine.OnDeliver handler is registered only while the component is enabled. It stores the
 * order and rating and raises a flag that Start polls through CheckDelivery. After each delivery
 * the rating's comment plays as a dialogue node, along with its audio event. The scene ends with
 * "Beer_End" and EndScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGames.Beer
{
	public class BeerGameManager : SceneRunner
	{
		public float delayBetweenOrders = 3f;
		public float beerDeliverDelay = 2f;
		public OrderMachine orderMachine;
		public Cup cup;
		public DialogueAgent currentCustomer { get; private set; }
		public Text dialogText;
		/// <summary>
		/// Raised by HandleDeliver and cleared by CheckDelivery, so each delivery releases exactly
		/// one WaitUntil in Start.
		/// </summary>
		private bool _receivedDelivery;
		private OrderMachine.Order _receivedOrder;
		private OrderMachine.Rating _receivedRating;
		
		protected override void OnEnable()
		{
			// OnDeliver is reached through the type rather than an instance, so the handler must
			// be removed again in OnDisable or it would stay attached after this object is gone.
			OrderMachine.OnDeliver += HandleDeliver;
			base.OnEnable();
		}		
		protected override void OnDisable()
		{
			OrderMachine.OnDeliver -= HandleDeliver;
			base.OnDisable();
		}
		private IEnumerator Start()
		{
			Audio.Event("bar_beer_game_enter");
			// Dialogue and orders must not start while the snapshot manager is still working.
			yield return new WaitUntil(() => !SnapshotManager.isWorking);
			yield return null;
			yield return null; // need to go forward three frames in total
			yield return null; // starting dialogue immediately after enabling the UI fails in YarnSpinner
			orderMachine.NewOrder(0.15f, 0.8f, false);
			
			DialogueElk.instance.dialogueRunner.StartDialogue("Beer_Tutorial");
			// Captures whoever the dialogue runner reports as the speaker right after the node
			// starts.
			currentCustomer = DialogueAgent.currentSpeaker;
			yield return new WaitForSeconds(beerDeliverDelay);
			
			// Extra cups are allowed only from here until the last customer's delivery arrives.
			cup.SetGetMoreCups(true);
			
			// The flag stays set until it is read, so a delivery that lands before this wait
			// begins is still counted rather than lost.
			yield return new WaitUntil(CheckDelivery);
			DialogueElk.instance.dialogueRunner.StartDialogue("Beer_Deliver");
			yield return new WaitForSeconds(beerDeliverDelay);

			DialogueAgent.activeDialogueAgents["Bobbi"].SetMeAsActiveCharacter(true);
			// The rating's comment is used directly as a dialogue node name.
			DialogueElk.instance.dialogueRunner.StartDialogue(_receivedRating.comment);
			Audio.Event(_receivedRating.audioEvent);
			// Only the tutorial round waits for the cup to leave its deliver state; later rounds
			// wait a fixed delayBetweenOrders instead.
			yield return new WaitUntil(() => !cup.isDeliverState); // wait for cup to be put away
			DialogueAgent.activeDialogueAgents["Bobbi"].SetExpression(":)");
			
			
			orderMachine.NewOrder(0.3f, 0.65f, true);
			DialogueElk.instance.dialogueRunner.StartDialogue("Beer_Jalrivo");
			currentCustomer = DialogueAgent.currentSpeaker;
			yield return new WaitUntil(CheckDelivery);
			DialogueElk.instance.dialogueRunner.StartDialogue("Beer_Deliver");
			yield return new WaitForSeconds(beerDeliverDelay);
			DialogueAgent.activeDialogueAgents["Jalrivo"].SetMeAsActiveCharacter(true);
			DialogueElk.instance.dialogueRunner.StartDialogue(_receivedRating.comment);
			Audio.Event(_receivedRating.audioEvent);
			yield return new WaitForSeconds(delayBetweenOrders);
			DialogueAgent.activeDialogueAgents["Jalrivo"].SetExpression(":)");
			
			orderMachine.NewOrder(0.15f, 0.8f, true);
			DialogueElk.instance.dialogueRunner.StartDialogue("Beer_Beth");
			currentCustomer = DialogueAgent.currentSpeaker;
			yield return new WaitUntil(CheckDelivery);
			DialogueElk.instance.dialogueRunner.StartDialogue("Beer_Deliver");
			yield return new WaitForSeconds(beerDeliverDelay);
			DialogueAgent.activeDialogueAgents["Beth"].SetMeAsActiveCharacter(true);
			DialogueElk.instance.dialogueRunner.StartDialogue(_receivedRating.comment);
			Audio.Event(_receivedRating.audioEvent);
			yield return new WaitForSeconds(delayBetweenOrders);
			DialogueAgent.activeDialogueAgents["Beth"].SetExpression(":)");
			
			orderMachine.NewOrder(0.01f, 0.97f, true);
			DialogueElk.instance.dialogueRunner.StartDialogue("Beer_Frigg");
			currentCustomer = DialogueAgent.currentSpeaker;
			yield return new WaitUntil(CheckDelivery);
			// Turned off as soon as the final order is delivered, before its comment plays.
			cup.SetGetMoreCups(false);
			DialogueElk.instance.dialogueRunner.StartDialogue("Beer_Deliver");
			yield return new WaitForSeconds(beerDeliverDelay);
			DialogueAgent.activeDialogueAgents["Frigg"].SetMeAsActiveCharacter(true);
			DialogueElk.instance.dialogueRunner.StartDialogue(_receivedRating.comment);
			Audio.Event(_receivedRating.audioEvent);
			yield return new WaitForSeconds(delayBetweenOrders);
			DialogueAgent.activeDialogueAgents["Frigg"].SetExpression(":)");
			DialogueElk.instance.dialogueRunner.StartDialogue("Beer_End");

			yield return new WaitForSeconds(delayBetweenOrders);
			EndScene();
		}

		/// <summary>
		/// Advances the dialogue UI and plays the exit event before the base class ends the scene.
		/// </summary>
		protected override void EndScene()
		{
			DialogueUIElk.instance.Next();
			Audio.Event("bar_beer_game_exit");
			DialogueAgent.activeDialogueAgents["Frigg"].SetExpression(":)");
			base.EndScene();
		}

		/// <summary>
		/// Reads the flag and clears it, so WaitUntil sees true only once per delivery.
		/// </summary>
		private bool CheckDelivery()
		{
			var delivered = _receivedDelivery;
			_receivedDelivery = false;
			return delivered;
		}

		/// <summary>
		/// The order is stored, but only the rating is read by the sequence in Start.
		/// </summary>
		private void HandleDeliver(OrderMachine.Order order, OrderMachine.Rating rating)
		{
			_receivedDelivery = true;
			_receivedOrder = order;
			_receivedRating = rating;
		}
	}
}
