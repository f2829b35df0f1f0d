/// <summary>
/// Two values, day 0 and night 1; a default field reads day.
/// </summary>
public enum TimeOfDay
{
	day,
	night
}
