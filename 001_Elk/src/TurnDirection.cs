/// <summary>
/// Four directions numbered 0 to 3 in the order f, fr, fl, b.
/// </summary>
public enum TurnDirection
{
	f,
	fr,
	fl,
	b
}
