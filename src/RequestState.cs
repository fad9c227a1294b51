/// <summary>
/// Five named states for a request; NONE, the first, is also the enum's default value.
/// </summary>
public enum RequestState {
	NONE,
	PENDING,
	PAUSED,
	CANCELLED,
	DONE
}
