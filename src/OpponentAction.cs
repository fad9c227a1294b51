// Project class missing from the first commit: opponent actions OpponentReading reports.
public enum OpponentAction {
	OpensMyParryWindow,
	Blocks
}
