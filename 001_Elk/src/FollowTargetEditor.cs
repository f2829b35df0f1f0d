/*
 * Runs in edit mode too: renames itself after its follow target whenever that target changes, and
 * snaps to it once each time doUpdate is ticked.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowTargetEditor : MonoBehaviour
{
	public GameObject followTarget;
	private GameObject _oldFollowTarget;

	public bool doUpdate;

	private void Update()
	{
		if (_oldFollowTarget != followTarget)
		{
			name = followTarget.name + "Follow";
			_oldFollowTarget = followTarget;
		}
		if (doUpdate)
		{
			transform.position = followTarget.transform.position;
			doUpdate = false;
		}
	}
}
