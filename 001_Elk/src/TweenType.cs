/// <summary>
/// Tween kinds numbered 0 to 4; a default field reads shakeRotation.
/// </summary>
public enum TweenType
{
	shakeRotation,
	punchScale,
	punchPosition,
	move,
	shake
}
