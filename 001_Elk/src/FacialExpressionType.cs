/// <summary>
/// Twenty-five expressions numbered 0 to 24 in listed order; a default field reads normal.
/// </summary>
public enum FacialExpressionType
{
	normal,
	sad,
	angry,
	shocked,
	singDown,
	singRight,
	singLeft,
	singUp,
	singRelax,
	blank,
	confused,
	disappointed,
	drunk,
	embarrassed,
	notImpressed,
	veryHappy,
	sleeping,
	drunkUneasy,
	Happy,
	HappyHands,
	Ecstatic,
	FriggSing1,
	FriggSing2,
	FriggSing3,
	FriggSing4
}
