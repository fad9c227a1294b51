// Project class missing from the first commit: the walk directions a fighter can input.
public enum MoveDirectionType {
	None = 0,
	Advance,
	Retreat,
	Left,
	Right,
	Forward = Advance
}
