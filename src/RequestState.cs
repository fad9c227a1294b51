// Project class missing from the first commit: the state of a Request; a new one is NONE.
public enum RequestState {
	NONE,
	PENDING,
	PAUSED,
	CANCELLED,
	DONE
}
