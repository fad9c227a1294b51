// The fight scene's debugging and QA aids, as the game held them: the quality settings panel, the frame counter, the
// joystick panel, full screen on F and the difficulty panel, the first, second and fourth hidden at start.
using UnityEngine;

public static partial class Scenes {
	static partial void FightAids() {
		Layout("QA_Box", 710, 290, 230, 170, "QA_Entry", 715, 295, 110, 20, "QA_Tick", 830, 295, 100, 20,
			"QA_VSync", 715, 325, 110, 20, "QA_VSync_pulldown", 830, 325, 100, 20, "QA_Terrain", 715, 355, 110, 20, "QA_Terrain_pulldown", 830, 355, 100, 20,
			"QA_Bloom", 715, 385, 150, 20, "QA_Bloom_Tick", 900, 385, 20, 20, "JoystickBox", 250, 430, 230, 60, "JoystickIcon", 255, 460, 25, 25);
		// The image effects the panel switches, on the main camera; the arena as a terrain and as a model (the terrain shown).
		GameObject camera = GameObject.FindWithTag("MainCamera");
		var qa = Object("QA");
		var quality = qa.AddComponent<QualitySettingsGUI>();
		quality.bloomFlares = camera.GetComponent<BloomAndLensFlares>() ?? camera.AddComponent<BloomAndLensFlares>();
		quality.sunShafts = camera.GetComponent<SunShafts>() ?? camera.AddComponent<SunShafts>();
		quality.terrainTerrain = Object("Terrain");
		quality.terrainModel = Object("TerrainModel");
		quality.terrainModel.SetActive(false);
		var fps = qa.AddComponent<FPSCounter>();
		fps.styleAsset = Style("fps", 14);
		qa.AddComponent<JoystickDetection>();
		qa.AddComponent<ToggleFullScreen>();
		var hide = qa.AddComponent<TempHudHideThing>();
		hide.qualitySettingsGUI = quality;
		hide.fps = fps;
		// The difficulty panel is the managers' own when the fight has placed it.
		GameObject managers = GameObject.FindWithTag("Managers");
		hide.difficultyGUI = managers.GetComponentInChildren<DifficultyGUI>();
	}
}
