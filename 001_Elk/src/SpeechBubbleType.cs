/// <summary>
/// Bubble types numbered 0 to 2; a default field reads normal.
/// </summary>
public enum SpeechBubbleType
{
	normal,
	thougt,
	offScreen
}
