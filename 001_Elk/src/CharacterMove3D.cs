/*
 * Moves a rigidbody on the XZ plane from player 0's left stick, clamped to unit length and scaled
 * by moveSpeed, and holds it still while dialogue runs.
 */
using Rewired;
using UnityEngine;
using Yarn.Unity;

public class CharacterMove3D : MonoBehaviour
{
	public float moveSpeed;
	private Rigidbody _rigidbody;

	private void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
	}

	private void FixedUpdate()
	{
		if (FindObjectOfType<DialogueRunner>().isDialogueRunning)
		{
			_rigidbody.velocity = Vector3.zero;
			return;
		}

		Vector3 moveDirection = new Vector3(ReInput.players.GetPlayer(0).GetAxisRaw("HorizontalL"), 0,
			ReInput.players.GetPlayer(0).GetAxisRaw("VerticalL"));

		// The clamp stops diagonals from being faster: (1,1) becomes about (0.71,0.71).
		moveDirection = Vector3.ClampMagnitude(moveDirection, 1);

		_rigidbody.velocity = moveDirection * moveSpeed;
	}
}
