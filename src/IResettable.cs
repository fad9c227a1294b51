// Project class missing from the first commit: a fighter part that resets itself for a rematch.
public interface IResettable {
	void ResetForRematch();
}
