/// <summary>
/// Movement directions from None (0); Forward shares Advance's value.
/// </summary>
public enum MoveDirectionType {
	None = 0,
	Advance,
	Retreat,
	Left,
	Right,
	Forward = Advance
}
