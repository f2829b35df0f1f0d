/// <summary>
/// random is 0 and thus the default; exitToTitle passes it explicitly.
/// </summary>
public enum LoadedFrom
{
	random,
	credits
}
