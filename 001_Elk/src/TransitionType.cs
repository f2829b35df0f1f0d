/// <summary>
/// Values run 0 to 4, so none is 3 and a default field reads normal.
/// </summary>
public enum TransitionType
{
	normal,
	intoDream,
	outOfDream,
	none,
	inAndOutOfDream
}
