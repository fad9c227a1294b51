/// <summary>
/// How far the opponent is, from far to near (see RangeFinding).
/// </summary>
public enum RangeStatus {
	Safe,
	TooFar,
	JustRight,
	TooClose
}
