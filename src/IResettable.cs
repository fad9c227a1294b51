/// <summary>
/// Implementers supply ResetForRematch, the only member this interface requires.
/// </summary>
public interface IResettable {
	void ResetForRematch();
}
