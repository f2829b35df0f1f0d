/// <summary>
/// Eye states numbered 0 to 3; a default field reads normal.
/// </summary>
public enum EyeType
{
	normal,
	blank,
	halfLids,
	closed
}
