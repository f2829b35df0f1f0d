/*
 * Positions an arm each frame. While a target is set, the arm slides from where it was when
 * targeting began toward the target's latest position. Otherwise the animator's local displacement
 * from the rest pose is scaled and a fixed world offset is added. Any held object is then snapped
 * to the hold point, and hand sprites can be swapped from a skin.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class ArmAnimation : MonoBehaviour
{
	public Vector2 animationScale = Vector2.one;
	public Vector2 offset;
	public Transform holdTarget;
	public CharacterTurnSprite handTurnSprite;
	public HandSkin defaultHandSkin;

	private Transform _target;
	private float _targetingTime = 0f;
	private float _targetStartTime;
	private Vector2 _targetStartPosition;
	private Vector2 _targetPosition;
	private Vector2 _startPositionLocal;
	
	private Holdable _holdObject;

	private void Awake()
	{
		// The rest pose is captured once; the non-targeting branch scales the animated motion
		// relative to it.
		_startPositionLocal = transform.localPosition;
	}

	private void Update()
	{
		if (_target)
		{
			// The target is sampled in Update so that LateUpdate lerps toward where it is this
			// frame.
			_targetPosition = _target.position;
		}
	}

	private void LateUpdate()
	{
		if (_target)
		{
			// Lerp clamps t to 1, so the arm reaches the target after _targetingTime seconds and
			// stays there. For example, with a time of 0.5 and 0.25 s elapsed, the arm is halfway.
			transform.position =
				Vector2.Lerp(_targetStartPosition, _targetPosition, (Time.time - _targetStartTime) / _targetingTime);
		}
		else
		{
			// Scales the animator's offset from rest: with animationScale (2,1), an x displacement
			// of 0.1 becomes 0.2.
			transform.localPosition = _startPositionLocal +
			                          animationScale * ((Vector2) transform.localPosition - _startPositionLocal);
			transform.position += (Vector3) offset;
		}

		if (_holdObject)
		{
			// This runs after the arm has moved, so the held object follows the arm within the
			// same frame.
			_holdObject.transform.position = holdTarget.position;
			_holdObject.transform.rotation = holdTarget.rotation;
		}
	}

	public void SetArmTarget(Transform target, float time)
	{
		_target = target;
		_targetingTime = time;
		// The start time and start position fix the origin of the lerp until the next call.
		_targetStartTime = Time.time;
		_targetStartPosition = transform.position;
	}

	public void UnsetArmTarget()
	{
		_target = null;
	}

	public void LetGo()
	{
		if (_holdObject)
		{
			_holdObject = null;
		}
	}

	public void PutAway(string objectName = "")
	{
		if (_holdObject)
		{
			if (name == "" || _holdObject.name.Contains(objectName))
			{
				Destroy(_holdObject.gameObject);
				_holdObject = null;
			}
		}
	}

	public void SetHoldObject(Holdable holdable)
	{
		_holdObject = holdable;
		_holdObject.transform.SetParent(holdTarget);
	}

	public void SetHandSkin(HandSkin handSkin)
	{
		if (!handSkin)
		{
			if (defaultHandSkin)
			{
				handSkin = defaultHandSkin;
			}
			else
			{
				return;
			}
		}

		handTurnSprite.sprites = handSkin.sprites;
		handTurnSprite.spritesLeft = handSkin.spritesLeft;
		handTurnSprite.usedDifferentSpritesForLeft = handSkin.usedDifferentSpritesForLeft;
	}
}
