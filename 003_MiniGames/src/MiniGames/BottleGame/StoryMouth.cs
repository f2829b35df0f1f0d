/*
 * Opens the mouth sprite for waitTime seconds, then closes it. StopAllCoroutines makes each new
 * call restart the timer instead of letting an earlier run close the mouth early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.BottleGame
{
	public class StoryMouth : MonoBehaviour
	{
		public float waitTime;
			
		[Header("Assets")]
		public Sprite closedMouth;
		public Sprite openMouth;
		
		[Header("References")]
		public SpriteRenderer spriteRenderer;

		public void ChooseStory()
		{
			StopAllCoroutines();
			StartCoroutine(ChooseStoryCr());
		}

		private IEnumerator ChooseStoryCr()
		{
			spriteRenderer.sprite = openMouth;
			yield return new WaitForSeconds(waitTime);
			spriteRenderer.sprite = closedMouth;
		}
	}
}
