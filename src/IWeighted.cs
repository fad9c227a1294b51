/// <summary>
/// An item with a weight for SLinq's weighted random picks.
/// </summary>
public interface IWeighted {
	float weight { get; }
}
