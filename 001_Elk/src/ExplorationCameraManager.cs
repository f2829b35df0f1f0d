/*
 * Enables and disables three Cinemachine virtual cameras for dialogue, outdoor and indoor
 * exploration, and exposes a singleton instance. On each location change, it switches between the
 * outdoor and indoor cameras according to LocationManager's check of the current location. The
 * dialogue camera changes only through explicit calls. The Yarn SetCameraTarget command points
 * both exploration cameras at a named object.
 */
using Cinemachine;
using UnityEngine;
using Yarn.Unity;

public class ExplorationCameraManager : MonoBehaviour
{
	public static ExplorationCameraManager instance;
	public CinemachineVirtualCamera camDialogue;
	public CinemachineVirtualCamera camOutdoor;
	public CinemachineVirtualCamera camIndoor;

	public enum ExplorationCameras
	{
		none,
		dialogue,
		outdoor,
		indoor
	}

	private void Awake()
	{
		instance = this;
	}

	private void OnEnable()
	{
		// Subscribing in OnEnable and unsubscribing in OnDisable means a disabled manager receives
		// no location events from the static event.
		LocationManager.OnLocationChange += HandleLocationChange;
	}

	private void OnDisable()
	{
		LocationManager.OnLocationChange -= HandleLocationChange;
	}

	public void SetCamera(ExplorationCameras camType)
	{
		// SetCamera only enables a camera and never disables the others, so callers pair it with
		// UnsetCamera, as HandleLocationChange does.
		switch (camType)
		{
			case ExplorationCameras.dialogue:
				camDialogue.enabled = true;
				return;
			case ExplorationCameras.outdoor:
				camOutdoor.enabled = true;
				return;
			case ExplorationCameras.indoor:
				camIndoor.enabled = true;
				return;
			default:
				// Values outside the enum throw; none is accepted and does nothing.
				throw new System.ArgumentOutOfRangeException(nameof(camType), camType, null);
			case ExplorationCameras.none:
				return;
		}
	}

	public void UnsetCamera(ExplorationCameras camType)
	{
		switch (camType)
		{
			case ExplorationCameras.dialogue:
				camDialogue.enabled = false;
				return;
			case ExplorationCameras.outdoor:
				camOutdoor.enabled = false;
				return;
			case ExplorationCameras.indoor:
				camIndoor.enabled = false;
				return;
			default:
				throw new System.ArgumentOutOfRangeException(nameof(camType), camType, null);
			case ExplorationCameras.none:
				return;
		}
	}

	[YarnCommand("SetCameraTarget")]
	public void SetCameraTarget(string targetName)
	{
		GameObject go = GameObject.Find(targetName);

		if (go)
		{
			// An unknown name is ignored and leaves the current follow target in place.
			SetCameraTarget(go.transform);
		}
	}

	public void SetCameraTarget(Transform target)
	{
		camIndoor.Follow = target;
		camOutdoor.Follow = target;
	}

	private void HandleLocationChange(string newLocation)
	{
		if (LocationManager.instance.CheckOutsideCurrent())
		{
			SetCamera(ExplorationCameras.outdoor);
			UnsetCamera(ExplorationCameras.indoor);
		}
		else
		{
			SetCamera(ExplorationCameras.indoor);
			UnsetCamera(ExplorationCameras.outdoor);
		}
	}
}
