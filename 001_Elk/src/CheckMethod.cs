/// <summary>
/// Check methods, numbered 0 to 7 in the order listed.
/// </summary>
public enum CheckMethod
{
	timeline,
	weather,
	specificSnapshots,
	timeOfDay,
	specificChapters,
	mix,
	appearFrom,
	variableSet
}
