using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// onContinue is 2 and InitialLoad shares that value, so the two compare equal.
/// </summary>
public enum LoadCondition
{
	always,
	onFreshLoad,
	onContinue,
	InitialLoad = onContinue
}
