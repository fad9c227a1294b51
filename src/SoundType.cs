/// <summary>
/// A single sound kind, Normal, which is also the enum's default value.
/// </summary>
public enum SoundType {
	Normal
}
