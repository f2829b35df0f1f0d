/*
 * A developer-only free camera on a Cinemachine virtual camera, toggled with Left Alt + Keypad 0
 * and driven from the keypad: pan, zoom, follow the player and record keyframes. Keypad Enter
 * stores the current size and position. Keypad Period replays a DOTween dolly from the first
 * stored pair to the second over _dollyTime, and manual lens edits are not written back while it
 * runs. Outside developer builds and the editor, the component destroys itself.
 */
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class DebugCam : MonoBehaviour
{
	public float speed;
	public float zoomSpeed;
	/// <summary>
	/// Stepped by 0.4 s with Alt + Keypad Plus or Minus; the decrement applies only while the value
	/// is above 0.4.
	/// </summary>
	private float _dollyTime = 5f;
	private CinemachineVirtualCamera _vCam;
	private bool _dollyRunning;
	private List<float> _zoomList;
	private List<Vector3> _positionlist;
	private Tween _zoomTween;

	private void Awake()
	{
		if (DebugControls.isDeveloperOrEditor)
		{
			_vCam = GetComponent<CinemachineVirtualCamera>();
		}
		else
		{
			Destroy(this);
		}

		_zoomList = new List<float>();
		_positionlist = new List<Vector3>();
	}

	private void Update()
	{
		// The lens is edited as a local copy and written back at the end only when no dolly is
		// running, so a stale copy cannot overwrite the zoom tween.
		LensSettings lens = _vCam.m_Lens;
		// DEBUG CAM ON-OFF
		if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Keypad0))
		{
			_vCam.enabled = !_vCam.enabled;
		}

		// DEBUG CAM CONTROLS
		if (_vCam.enabled)
		{
			if (Input.GetKeyDown(KeyCode.Keypad1))
			{
				if (!_vCam.Follow)
				{
					_vCam.Follow = PlayerCharacterManager.instance.currentPlayerCharacter.cameraFollowTarget;
				}
				else
				{
					_vCam.Follow = null;
				}
			}

			if (Input.GetKey(KeyCode.Keypad8))
			{
				transform.Translate(Vector2.up * (speed * Time.deltaTime));
			}

			if (Input.GetKey(KeyCode.Keypad4))
			{
				transform.Translate(Vector2.left * (speed * Time.deltaTime));
			}

			if (Input.GetKey(KeyCode.Keypad5))
			{
				transform.Translate(Vector2.down * (speed * Time.deltaTime));
			}

			if (Input.GetKey(KeyCode.Keypad6))
			{
				transform.Translate(Vector2.right * (speed * Time.deltaTime));
			}

			if (Input.GetKey(KeyCode.Keypad2))
			{
				lens.OrthographicSize += zoomSpeed * Time.deltaTime;
			}

			if (Input.GetKey(KeyCode.Keypad3))
			{
				lens.OrthographicSize -= zoomSpeed * Time.deltaTime;
			}

			if (Input.GetKeyDown(KeyCode.KeypadEnter))
			{
				_zoomList.Add(_vCam.m_Lens.OrthographicSize);

				_positionlist.Add(transform.position);
			}

			// At least two keyframes are needed and only the first two are used. Earlier tweens
			// are killed first so that two dollies never fight.
			if (Input.GetKeyDown(KeyCode.KeypadPeriod) && _zoomList.Count > 1)
			{
				_zoomTween.Kill();
				transform.DOKill();
				_dollyRunning = true;
				_vCam.m_Lens.OrthographicSize = _zoomList[0];
				transform.position = _positionlist[0];
				transform.DOMove(_positionlist[1], _dollyTime);
				_zoomTween = DOTween.To(() => _vCam.m_Lens.OrthographicSize, x => _vCam.m_Lens.OrthographicSize = x,
					_zoomList[1], _dollyTime).OnComplete(OnDollyComplete);
			}

			if (Input.GetKeyDown(KeyCode.Keypad9))
			{
				ResetDolly();
			}

			if (Input.GetKeyDown(KeyCode.Keypad7))
			{
				ResetDolly();

				_zoomList.Clear();
				_positionlist.Clear();
			}

			if (Input.GetKey(KeyCode.LeftAlt))
			{
				if (Input.GetKeyDown(KeyCode.KeypadPlus))
				{
					_dollyTime += 0.4f;
				}

				if (Input.GetKeyDown(KeyCode.KeypadMinus) && _dollyTime > 0.4f)
				{
					_dollyTime -= 0.4f;
				}
			}

			// Without Alt, holding plus or minus changes pan speed by 5 units per second within 0
			// to 100; with Alt, the same keys step the dolly time instead.
			if (!Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.KeypadPlus))
			{
				speed = Mathf.Clamp(speed + (5f * Time.deltaTime), 0, 100);
			}

			if (!Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.KeypadMinus))
			{
				speed = Mathf.Clamp(speed - (5f * Time.deltaTime), 0, 100);
			}

			if (Input.GetKey(KeyCode.KeypadMultiply))
			{
				zoomSpeed = Mathf.Clamp(zoomSpeed + (5f * Time.deltaTime), 0, 100);
			}

			if (Input.GetKey(KeyCode.KeypadDivide))
			{
				zoomSpeed = Mathf.Clamp(zoomSpeed - (5f * Time.deltaTime), 0, 100);
			}

			if (!_dollyRunning)
			{
				_vCam.m_Lens = lens;
			}
		}
	}

	private void ResetDolly()
	{
		// Clears the running flag and stops both tweens, leaving the camera wherever it stopped.
		// Keypad 7 also discards the keyframes.
		OnDollyComplete();
		_zoomTween.Kill();
		transform.DOKill();
	}

	private void OnDollyComplete()
	{
		_dollyRunning = false;
	}
}
