/// <summary>
/// all is 15, the OR of the four single-bit flags 1, 2, 4 and 8.
/// </summary>
[System.Flags]
public enum LockType
{
	all = 15,
	none = 0,
	playerControl = 1,
	miniGamesControls = 2,
	transition = 4,
	dialogueControl = 8
}
