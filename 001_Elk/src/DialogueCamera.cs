/*
 * Keeps a Cinemachine target group framing the dialogue participants. Agents from AddNormalTarget
 * fill the front slots of a fixed ten-slot array, and Yarn-added extra targets follow them. When
 * both lists are empty, slot 0 falls back to the player's camera target, and the remaining slots
 * hold an empty target. Each change only sets a dirty flag, so LateUpdate rebuilds the array at
 * most once per frame.
 */
using System.Collections.Generic;
using System.Globalization;
using Cinemachine;
using UnityEngine;
using Yarn.Unity;

public class DialogueCamera : MonoBehaviour
{
	public static DialogueCamera instance;
	private List<DialogueAgent> normalTargets = new List<DialogueAgent>();
	private List<CinemachineTargetGroup.Target> extraTargets = new List<CinemachineTargetGroup.Target>();
	private List<string> removedTargets = new List<string>();
	/// <summary>
	/// The group holds this very array (assigned in Awake), so slot writes reach it directly;
	/// targets beyond the tenth are not placed.
	/// </summary>
	private CinemachineTargetGroup.Target[] targets = new CinemachineTargetGroup.Target[10];
	public float objectRadii;
	public CinemachineTargetGroup targetGroup;
	public CinemachineVirtualCamera virtualCamera;
	private CinemachineTargetGroup.Target emptyTarget;

	private bool _dirtyFlag;

	private void Awake()
	{
		instance = this;
		targetGroup.m_Targets = targets;
	}

	private void LateUpdate()
	{
		if (!_dirtyFlag)
		{
			return;
		}

		_dirtyFlag = false;

		for (int i = 0; i < targets.Length; i++)
		{
			if (i < normalTargets.Count)
			{
				// A removed agent's slot is blanked rather than shifted, so later indices stay
				// aligned until ClearExtraTargets resets the removals.
				if (removedTargets.Contains(normalTargets[i].name))
				{
					targets[i] = emptyTarget;
				}
				else
				{
					SetTarget(normalTargets[i].cameraTarget, i);
				}
			}
			else if (i < normalTargets.Count + extraTargets.Count)
			{
				// For example, two agents and one extra fill slots 0 and 1 with the agents and
				// slot 2 with the extra, leaving slots 3 to 9 empty.
				targets[i] = extraTargets[i - normalTargets.Count];
			}
			else if (i == 0 && PlayerCharacterManager.instance.currentPlayerCharacter)
			{
				SetTarget(PlayerCharacterManager.instance.currentPlayerCharacter.cameraFollowTarget, i);
			}
			else
			{
				targets[i] = emptyTarget;
			}
		}
	}

	private void SetTarget(Transform t, int i)
	{
		CinemachineTargetGroup.Target target = new CinemachineTargetGroup.Target();
		target.target = t;
		target.radius = objectRadii;
		target.weight = 1;
		targets[i] = target;
	}

	public void AddNormalTarget(DialogueAgent newTarget)
	{
		if (!normalTargets.Contains(newTarget))
		{
			normalTargets.Add(newTarget);
			_dirtyFlag = true;
		}
	}

	public void ClearTargets()
	{
		normalTargets.Clear();
		_dirtyFlag = true;
	}

	public void RemoveNormalTarget(DialogueAgent targetToRemove)
	{
		if (normalTargets.Contains(targetToRemove))
		{
			normalTargets.Remove(targetToRemove);
			_dirtyFlag = true;
		}
		else
		{
			Debug.LogWarning("Could not remove target" + targetToRemove.name, this);
		}
	}

	[YarnCommand("RemoveTarget")]
	public void RemoveTarget(string name)
	{
		removedTargets.Add(name);
		_dirtyFlag = true;
	}

	[YarnCommand("AddExtraTarget")]
	public void AddTarget(string name)
	{
		GameObject go = GameObject.Find(name);

		if (go)
		{
			LookAt lookAt = go.GetComponentInChildren<LookAt>();

			if (lookAt)
			{
				extraTargets.Add(new CinemachineTargetGroup.Target()
				{
					target = lookAt.transform,
					radius = objectRadii,
					weight = 1
				});
			}
		}

		// The flag is set even when no object or LookAt is found, which triggers a rebuild with
		// unchanged lists.
		_dirtyFlag = true;
	}

	[YarnCommand("ClearExtraTargets")]
	public void ClearExtraTargets()
	{
		extraTargets.Clear();
		removedTargets.Clear();
		_dirtyFlag = true;
	}

	[YarnCommand("SetPriority")]
	public void SetPriority(string priority)
	{
		// int.Parse throws on text that is not an integer.
		virtualCamera.Priority = int.Parse(priority);
	}

	[YarnCommand("SetFramingSize")]
	public void SetFramingSize(string size)
	{
		virtualCamera.GetCinemachineComponent<CinemachineFramingTransposer>().m_GroupFramingSize =
			float.Parse(size, NumberFormatInfo.InvariantInfo);
	}
}
