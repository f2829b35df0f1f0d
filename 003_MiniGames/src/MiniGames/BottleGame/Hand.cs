/*
 * Player-driven hand for the bottle game. FixedUpdate moves the Rigidbody2D from the left stick.
 * Update probes for a pokable under the fingers, highlights it, handles the A and B buttons, and
 * clamps the hand inside minPos and maxPos. Movement freezes while the parchment is open or while
 * A is held on a pokable. Poking goes through StoryPokable, which opens the ParchmentSystem.
 */
using UnityEngine;
using Rewired;

namespace MiniGames.BottleGame
{
	public class Hand : MonoBehaviour
	{
		public float speed;
		public float rotationAmount;
		public float handUpOffset;
		public float handColliderRadius;
		public Vector2 minPos, maxPos;
		
		[Header("Assets")] 
		public Sprite openHand, closedHand;

		[Header("References")] 
		public SpriteRenderer handRenderer;
		public StoryBubble storyBubble;
		public StoryMouth storyMouth;
		public BottleGame bottleGame;
		
		public StoryPokable highlightedPokable { get; private set; }
		
		private Rigidbody2D _rigidbody;
		
		
		private void Awake()
		{
			_rigidbody = GetComponent<Rigidbody2D>();
		}

		private void Update()
		{
			// The circle is offset upward by handUpOffset so the fingers do the touching. Only one
			// collider is returned.
			var col = Physics2D.OverlapCircle(transform.position + Vector3.up * handUpOffset,
				handColliderRadius);
			if (col)
			{
				Enter(col);
			}
			else
			{
				Exit();
			}
			
			handRenderer.sprite = ReInput.players.GetPlayer(0).GetButton("A") ? closedHand : openHand;
			
			// Poking is blocked while the parchment is open. The A press that closes it does not
			// re-poke, because isActive stays true until the close tween finishes.
			if (ReInput.players.GetPlayer(0).GetButtonDown("A") && highlightedPokable && !ParchmentSystem.instance.isActive)
			{
				highlightedPokable.Poke();
			}
			
			if (ReInput.players.GetPlayer(0).GetButtonUp("A") && highlightedPokable)
			{
				highlightedPokable.UnPoke();
			}
			
			// B ends the game only when no parchment is open and the screen transition is fully
			// transparent.
			if (ReInput.players.GetPlayer(0).GetButtonDown("B") && !ParchmentSystem.instance.isActive && TransitionCanvas.instance.isCompletelyTransparent)
			{
				bottleGame.PublicEnd();
			}

			// Velocity can carry the hand past the limits during physics steps, so each axis is
			// clamped here afterwards.
			var pos = (Vector2) transform.localPosition;
			if (pos.x < minPos.x)
			{
				pos.x = minPos.x;
			}

			if (pos.y < minPos.y)
			{
				pos.y = minPos.y;
			}
			if (pos.x > maxPos.x)
			{
				pos.x = maxPos.x;
			}

			if (pos.y > maxPos.y)
			{
				pos.y = maxPos.y;
			}

			transform.localPosition = pos;
		}

		

		private void FixedUpdate()
		{
			if (ParchmentSystem.instance.isActive)
			{
				_rigidbody.velocity = Vector2.zero;
				return;
			}
			if (ReInput.players.GetPlayer(0).GetButton("A") && highlightedPokable)
			{
				_rigidbody.velocity = Vector2.zero;
				return;
			}
			var direction = new Vector2(
				ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL"),
				ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL"));

			_rigidbody.velocity = direction * speed;
			// Tilts the hand in proportion to horizontal input, for example rotationAmount degrees
			// at full right.
			_rigidbody.rotation = direction.x * rotationAmount;
		}
		
		
		
		/// <summary>
		/// The same pokable as before does nothing, so it is not re-highlighted every frame. Any
		/// other collider drops the current highlight, but only colliders tagged "MiniGame/Pokable"
		/// become the new highlight.
		/// </summary>
		private void Enter(Collider2D collision)
		{
			var pokable = collision.GetComponent<StoryPokable>();
			if (highlightedPokable == pokable) return;
			if (highlightedPokable)
			{
				Exit();
			}
			if (collision.CompareTag("MiniGame/Pokable"))
			{
				HighlightBottle(collision.GetComponent<StoryPokable>());
			}
		}

		private void Exit()
		{
			if (highlightedPokable)
			{
				highlightedPokable.DeHighlight();
				highlightedPokable = null;
				storyBubble.Deselect();
			}
		}
		
		/// <summary>
		/// Besides highlighting, this shows the bubble with the bottle's title and restarts the
		/// mouth animation.
		/// </summary>
		public void HighlightBottle(StoryPokable pokable)
		{
			highlightedPokable = pokable;
			highlightedPokable.Highlight();
			storyBubble.Select(highlightedPokable.nodeBase);
			
			storyMouth.ChooseStory();
		}
	}
}
