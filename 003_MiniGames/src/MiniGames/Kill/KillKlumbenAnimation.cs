/*
 * Loops a breathing animation. Each pass breathes out then in: it swaps the mouth sprite, plays a
 * sound, moves the snot and eases the head down or up, then restarts. Start stores the first local
 * positions so all offsets stay relative to them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace MiniGames.Kill
{
	public class KillKlumbenAnimation : MonoBehaviour
	{
		public Sprite[] mouthSprites;
		public SpriteRenderer mouth;
		public Transform snot;
		public Transform head;
		public Vector3 snotInitPosition;
		public Vector3 headInitPosition;

		void Start()
		{
			snotInitPosition = snot.localPosition;
			headInitPosition = head.localPosition;
			StartCoroutine(mouthAnimation());
		}

		IEnumerator mouthAnimation()
		{
			Audio.Event("kill_breatheOut");
			mouth.sprite = mouthSprites[0];
			snot.DOComplete();
			snot.DOLocalMoveY(snotInitPosition.y, 0.9f);
			// Random.Range with ints excludes the top bound, so breathing out lasts 2 to 6 whole
			// seconds and breathing in always lasts 2.
			var time = Random.Range(2, 7);
			headMovement(-0.1f, time);
			yield return new WaitForSeconds(time);
			Audio.Event("kill_breatheIn");
			mouth.sprite = mouthSprites[1];
			snot.DOComplete();
			snot.DOLocalMoveY(snotInitPosition.y + 0.07f, 0.9f);
			time = Random.Range(2, 3);
			headMovement(0.1f, time);
			yield return new WaitForSeconds(time);
			StartCoroutine(mouthAnimation());
		}

		private void headMovement(float amount, float time)
		{
			head.DOKill();
			head.DOLocalMoveY(headInitPosition.y + amount, time);
		}

	}
}
