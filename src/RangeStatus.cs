// Project class missing from the first commit: how far the opponent is, from far to near (see RangeFinding).
public enum RangeStatus {
	Safe,
	TooFar,
	JustRight,
	TooClose
}
