/// <summary>
/// Single-bit flags 1 to 8, so several can combine; no member is 0.
/// </summary>
[System.Flags]
public enum Weather
{
	normal = 1,
	snowfall = 2,
	snowing = 4,
	dreamDarkness = 8
}
