// The player's scene table: the build order and a builder per scene that creates the GameObjects the scene needs from
// the project's own components, sets what the inspector would set and lays out the Element2D rectangles (950x500).
// Art is blank: placeholder textures, fonts and clips.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	public static void Register() {
		Fighter.Register();
		EngineHost.AddScene("Initialization", Initialization);
		EngineHost.AddScene("MainMenu", MainMenu);
		EngineHost.AddScene("CharacterSelectionScreen", CharacterSelection);
		EngineHost.AddScene("LoadingScene", Loading);
		EngineHost.AddScene(FightSceneName, () => { Fight(); FightHud(); FightScoring(); FightTutorial(); FightBinding(); FightAids(); });
		EngineHost.AddScene("ResultScreen", Result);
	}

	// The fight scene's parts beyond the fighters, each in its own file.
	static partial void FightHud();
	static partial void FightScoring();
	static partial void FightTutorial();
	static partial void FightBinding();
	static partial void FightAids();

	// Shared assets, made once as a project's assets are.
	static readonly Dictionary<string, object> assets = new Dictionary<string, object>();
	static T Asset<T>(string name, Func<T> make) {
		if (!assets.TryGetValue(name, out object a)) assets[name] = a = make();
		return (T)a;
	}
	public static Texture2D Texture(string name, int w = 64, int h = 64) { return Asset("tex:" + name, () => new Texture2D(w, h) { name = name }); }
	public static Font Font(string name) { return Asset("font:" + name, () => new Font(name)); }
	public static AudioAsset Sound(string name) {
		return Asset("snd:" + name, () => {
			var a = ScriptableObject.CreateInstance<AudioAsset>();
			a.name = name;
			a.clip = new AudioClip(name, 0.5f);
			return a;
		});
	}
	public static GUIStyleAsset Style(string name, int fontSize = 16) {
		return Asset("style:" + name, () => {
			var a = ScriptableObject.CreateInstance<GUIStyleAsset>();
			a.name = name;
			a.cachedStyle = new GUIStyle { name = name, font = Font("Regular"), fontSize = fontSize };
			a.guiStyle = new GUIStyle(a.cachedStyle);
			return a;
		});
	}

	internal static GameObject Object(string name, string tag = null, Transform parent = null) {
		var go = new GameObject(name);
		if (tag != null) go.tag = tag;
		if (parent != null) go.transform.parent = parent;
		return go;
	}
	internal static T Add<T>(string name, string tag = null) where T : Component { return Object(name, tag).AddComponent<T>(); }

	/// <summary>Element2D rectangles: identifier, x, y, width, height in the 950x500 design space.</summary>
	internal static void Layout(params object[] table) {
		for (int i = 0; i < table.Length; i += 5) {
			var e = Add<Element2D>((string)table[i], "Element2D");
			e.identifier = (string)table[i];
			e.rect = new Rect(Convert.ToSingle(table[i + 1]), Convert.ToSingle(table[i + 2]), Convert.ToSingle(table[i + 3]), Convert.ToSingle(table[i + 4]));
		}
	}

	internal static void Camera() {
		Add<Camera>("Main Camera", "MainCamera");
	}

	internal static SharedGUI SharedGUI() {
		var shared = Add<SharedGUI>("SharedGUI", "SharedGUI");
		shared.button = Texture("button");
		shared.buttonHover = Texture("buttonHover");
		shared.buttonDown = Texture("buttonDown");
		shared.buttonStyle = Style("button", 20);
		shared.clickSound = Sound("click");
		shared.clickSound.channelId = Channel.Identifier.INTERFACE;
		return shared;
	}

	// Build index 0: the page's parameters and the initializers, then the next scene. The initializers share one object,
	// which FontChecker keeps across scene loads; Achievements finds the loader there by its tag.
	static void Initialization() {
		var go = Object("Initialization");
		go.AddComponent<InitializationScene>();
		var init = go.AddComponent<LevelInitialization>();
		var initializers = Object("Initializers", "AchievementsLoader");
		var fonts = initializers.AddComponent<FontChecker>();
		fonts.originalFonts = new[] { Font("Regular") };
		fonts.swapFont = Font("Swap");
		fonts.styleAssets = new List<GUIStyleAsset> { Style("button", 20), Style("releaseDate") };
		init.initializers = new List<Initializer> { initializers.AddComponent<Localization>(), fonts, initializers.AddComponent<AchievementsLoader>() };
	}

	// Build index 1: the main menu.
	static void MainMenu() {
		Camera();
		Layout("Logo", 275, 40, 400, 200, "ReleaseDate", 275, 250, 400, 30, "ButtonPlay", 375, 320, 200, 60);
		Add<Master2D>("Master2D");
		SharedGUI();
		var menu = Add<MainMenuScreen>("MainMenu");
		menu.buttonManager = Add<ButtonManager>("ButtonManager", "ButtonManager");
		menu.logo = Texture("logo", 400, 200);
		menu.background = Texture("background", 950, 500);
		menu.iconMaxMin = Texture("iconMaxMin");
		menu.iconSound = Texture("iconSound");
		menu.releaseDateStyle = Style("releaseDate");
	}
}
