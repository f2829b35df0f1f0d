/*
 * A bottle that the hand can highlight and poke. Its State sets the highlight sprite's color and
 * the bottle's scale, and poking it opens the parchment story for its nodeBase. Awake gives the
 * top sprite a random transparency, so bottles look different from each other.
 */
using UnityEngine;

namespace MiniGames.BottleGame
{
	public class Bottle : StoryPokable
	{
		public float hightlightSize = 1.05f;
		public Color highlightColor;
		public Color selectColor;

		public SpriteRenderer highlightRenderer;
		public SpriteRenderer topSprite;
		
		public enum State {normal, highlight, selected}
		public State state { get; private set; }

		private void Awake()
		{
			topSprite.color = new Color(1, 1, 1, Random.value);
			SetState(State.normal);
		}

		/// <summary>
		/// Normal hides the highlight by zeroing the current color's alpha and resets the scale.
		/// Highlight enlarges the bottle by hightlightSize. Selected changes only the color, so it
		/// keeps the enlarged scale from the highlight.
		/// </summary>
		private void SetState(State newState)
		{
			state = newState;
			var col = highlightRenderer.color;
			switch (state)
			{
				case State.normal:
					col.a = 0;
					highlightRenderer.color = col;
					transform.localScale = Vector3.one;
					break;
				case State.highlight:
					highlightRenderer.color = highlightColor;
					transform.localScale = Vector3.one * hightlightSize;
					break;
				case State.selected:
					highlightRenderer.color = selectColor;
					break;
			}
		}

		public override void Highlight()
		{
			SetState(State.highlight);
			Audio.Event("bottlegame_touch_bottle");
		}
		public override void DeHighlight()
		{
			SetState(State.normal);
		}
		public override void Poke()
		{
			SetState(State.selected);
			ParchmentSystem.instance.Activate(nodeBase);
		}
		/// <summary>
		/// Returns to highlight rather than normal because the hand is still over the bottle when
		/// the button is released.
		/// </summary>
		public override void UnPoke()
		{
			SetState(State.highlight);
		}
	}
}
