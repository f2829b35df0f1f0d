/// <summary>
/// Glyph styles numbered 0 to 3; a default field reads normal.
/// </summary>
public enum GlyphType
{
	normal,
	small,
	disabled,
	highlight
}
