/*
 * Reads player 0's stick and A button to drive tool choice. The stick cycles the selector's cards,
 * A on a tool that isn't banned selects it, and releasing A retracts it. After each cycle,
 * buttonCooled blocks more stick input until EnableToolSelector is called. While DialogueCr runs,
 * it blocks this input and advances the dialogue on A or B.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

namespace MiniGames.Kill
{
	public class KillControls : MonoBehaviour
	{

		public Transform stickHand;
		public Transform stickHandTarget;
		public Transform stickHandOrigin;
		public KillToolSelector toolSelector;
		public KillTool currentTool;
		public float selectTime = 5f;
		public float retractTime = 0.5f;
		public bool buttonCooled = true;
		public bool executing;

		private bool _isRunningDialogue;
		public bool buttonAHeld = false;

		void Update()
		{
			buttonAHeld = ReInput.players.GetPlayer(0).GetButton("A");
			// Releasing A retracts the current tool, but not while cards are cycling, a tool is
			// executing or dialogue is running.
			if (Rewired.ReInput.players.GetPlayer(0).GetButtonUp("A") && !toolSelector.cycling && !executing && !_isRunningDialogue)
			{
				CancelTool();
			}
			// In a single frame, a stick push of at least 0.1 either way wins over an A press.
			if (buttonCooled && !executing && !_isRunningDialogue)
			{
				if (ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL") >= 0.1f)
				{
					SelectAxis(true);
				}
				else if (ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL") <= -0.1f)
				{
					SelectAxis(false);
				}
				else if (ReInput.players.GetPlayer(0).GetButtonDown("A"))
				{
					UseTool();
				}
			}
		}

		void UseTool()
		{
			if (!currentTool.banned)
			{
				Audio.Event("kill_selectTool");
				currentTool.Select(selectTime);
				toolSelector.SelectionMarkerHold(selectTime);
			}
			else
			{
				Audio.Event("kill_toolDenied");
				toolSelector.SelectionDenied();
			}
		}

		public void CancelTool()
		{
			KillFader.instance.FadeIn(retractTime);
			currentTool.Retract(retractTime);
			toolSelector.CancelMarker(retractTime);
		}

		public void SelectTool(KillTool tool)
		{
			currentTool = tool;
		}

		public void EnableToolSelector()
		{
			Debug.Log("EnableToolSelector");
			buttonCooled = true;
			// If A is still held and the stick is centred when the selector is enabled again, the
			// held button counts as a fresh press, so the player need not press again.
			if (buttonAHeld && ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL") == 0)
			{
				UseTool();
			}
		}

		private void SelectAxis(bool cycleRight)
		{
			Debug.Log("SelectAxis");
			CancelTool();
			// Stays false until EnableToolSelector sets it again, so one stick push cycles only
			// one card.
			buttonCooled = false;
			if (!toolSelector.cycling)
			{
				if (cycleRight == false)
				{
					toolSelector.CycleCards(false);
				}
				else
				{
					toolSelector.CycleCards(true);
				}
			}
		}

		public IEnumerator DialogueCr()
		{
			_isRunningDialogue = true;
			while (DialogueElk.instance.dialogueRunner.isDialogueRunning)
			{
				// Each A or B press advances one line, then one frame passes before the next wait.
				// When the runner stops, "ChooseIdea" starts and input is freed.
				yield return new WaitUntil(() => ReInput.players.GetPlayer(0).GetButtonDown("A") || ReInput.players.GetPlayer(0).GetButtonDown("B"));
				DialogueUIElk.instance.Next();
				yield return null;
			}
			DialogueElk.instance.dialogueRunner.StartDialogue("ChooseIdea");
			_isRunningDialogue = false;
		}

	}
}
