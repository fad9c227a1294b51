/// <summary>
/// Two camera cut kinds: hardcut is 0, crossfade is 1.
/// </summary>
public enum CameraCutType {
	hardcut,
	crossfade
}
