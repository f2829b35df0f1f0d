/*
 * Steps through comic panels on player 0's A or B press. Start shows panel 0 and starts dialogue
 * node "Page0". Each press runs ChangePanel, which fades a white sprite in over 0.2 seconds, swaps
 * to the next panel, starts "Page" plus its index, and fades back out. A press on the last panel
 * sets comicDone instead, which the scene polls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Rewired;

namespace MiniGames.Kill
{
	public class KillComicRunner : MonoBehaviour
	{
		public bool comicDone;
		public SpriteRenderer fadeToWhiteSprite;
		public GameObject[] comicPanels;

		private int currentPanel = 0;
		private bool _isChangingPanel;

		// Use this for initialization
		void Start()
		{
			comicPanels[currentPanel].SetActive(true);

			DialogueElk.instance.dialogueRunner.StartDialogue("Page0");
		}

		IEnumerator ChangePanel()
		{
			_isChangingPanel = true;
			if (currentPanel < comicPanels.Length - 1)
			{
				fadeToWhiteSprite.DOFade(1, .2f);
				yield return new WaitForSeconds(.2f);
				comicPanels[currentPanel].SetActive(false);
				currentPanel++;
				DialogueElk.instance.dialogueRunner.StartDialogue("Page" + currentPanel);
				comicPanels[currentPanel].SetActive(true);
				fadeToWhiteSprite.DOFade(0, .2f);
			}else{
				comicDone = true;
			}
			_isChangingPanel = false;
		}

		void Update()
		{
			// Input is ignored while a panel change is under way, so one press advances only one
			// page.
			if (_isChangingPanel || comicDone) return;
			if (ReInput.players.GetPlayer(0).GetButtonDown("A") 
				|| ReInput.players.GetPlayer(0).GetButtonDown("B"))
			{
				StartCoroutine(ChangePanel());
			}
		}
	}
}
