// Project class missing from the first commit: an item with a weight for SLinq's weighted random picks.
public interface IWeighted {
	float weight { get; }
}
