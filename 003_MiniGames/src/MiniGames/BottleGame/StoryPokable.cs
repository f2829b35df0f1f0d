/*
 * Base for objects the hand can highlight and poke. nodeBase is the prefix for the dialogue nodes
 * nodeBase + "Title" and nodeBase + "Story".
 */
using UnityEngine;

namespace MiniGames.BottleGame
{
	public abstract class StoryPokable : MonoBehaviour
	{
		public string nodeBase;
		public abstract void Poke();
		public abstract void UnPoke();
		public abstract void Highlight();
		public abstract void DeHighlight();
	}
}
