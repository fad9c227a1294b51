// Project class missing from the first commit: the sound a button makes.
public enum SoundType {
	Normal
}
