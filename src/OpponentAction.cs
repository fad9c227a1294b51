/// <summary>
/// Opponent actions that OpponentReading reports.
/// </summary>
public enum OpponentAction {
	OpensMyParryWindow,
	Blocks
}
