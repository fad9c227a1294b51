// The loading scene, the fight scene (named as LoadingScreen.cs loads it) and the result screen.
public static partial class Scenes {
	const string FightSceneName = "HobbitGameScene";

	static void Loading() {
	}

	static void Fight() {
	}

	static void Result() {
	}
}
