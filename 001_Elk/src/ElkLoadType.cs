/// <summary>
/// Values run 0 to 4 in order, so none is 3 and a default field reads saveFile.
/// </summary>
public enum ElkLoadType
{
	saveFile,
	debug,
	freeroam,
	none,
	menu
}
