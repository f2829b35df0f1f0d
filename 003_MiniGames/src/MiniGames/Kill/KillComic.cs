/*
 * Loops a sprite animation forever: a coroutine started in Start shows each sprite for 0.3 seconds
 * in order, then starts itself again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace MiniGames.Kill
{
	public class KillComic : MonoBehaviour
	{
		public Sprite[] sprites;
		public SpriteRenderer spriteRenderer;

		// Use this for initialization
		void Start()
		{
			StartCoroutine(ComicPanel());
		}

		IEnumerator ComicPanel()
		{
			for (int i = 0; i < sprites.Length; i++)
			{
				spriteRenderer.sprite = sprites[i];
				yield return new WaitForSeconds(0.3f);
			}
			StartCoroutine(ComicPanel());
		}
	}
}
