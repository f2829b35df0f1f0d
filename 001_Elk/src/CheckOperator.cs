/// <summary>
/// The @ prefix lets and and or serve as member names; they are 0 and 1.
/// </summary>
public enum CheckOperator
{
	@and,
	@or
}
