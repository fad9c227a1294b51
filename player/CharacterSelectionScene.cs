// The character selection scene.
public static partial class Scenes {
	static void CharacterSelection() {
	}
}
