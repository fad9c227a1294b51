// The loading scene, the fight scene (named as LoadingScreen.cs loads it) and the result screen.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// The loading screen loads the fight scene by this name, so it must match the name the fight
	/// scene is registered under.
	/// </summary>
	public const string FightSceneName = "HobbitGameScene";

	/// <summary>
	/// Builds the loading scene: portraits facing off, a difficulty stripe, a loading bar and
	/// control hints.
	/// </summary>
	static void Loading() {
		Camera();
		// The four difficulty selectors stand 200 pixels apart at x 95, 295, 495 and 695, each 170
		// wide. The hint labels repeat the positions FightHud computes in its loop.
		Layout("NameLeft", 100, 20, 200, 30, "NameRight", 650, 20, 200, 30,
			"PortraitLeft", 100, 60, 200, 200, "PortraitRight", 650, 60, 200, 200, "PortraitVsBorders", 90, 50, 770, 220,
			"SelectYourTraining", 325, 260, 300, 30, "DifficultyStripe", 0, 295, 950, 70,
			"DifficultySelectorTutorial", 95, 305, 170, 50, "DifficultySelectorEasy", 295, 305, 170, 50,
			"DifficultySelectorMedium", 495, 305, 170, 50, "DifficultySelectorHard", 695, 305, 170, 50,
			"LoadingLabel", 275, 280, 400, 30, "LoadingOuter", 275, 315, 400, 30, "LoadingInner", 280, 320, 390, 20,
			"HintControlsLabels0", 10, 455, 150, 30, "HintControlsLabels1", 165, 455, 150, 30, "HintControlsLabels2", 320, 455, 150, 30,
			"HintControlsLabels3", 475, 455, 150, 30, "HintControlsLabels4", 630, 455, 150, 30, "HintControlsLabels5", 785, 455, 150, 30);
		Add<Master2D>("Master2D");
		SharedGUI();
		// LoadingScreen finds the provider by the tag the fight scene's CombatantManager carries.
		Add<CharacterProvider>("CharacterProvider", "CombatantManager");
		var screen = Add<LoadingScreen>("LoadingScreen");
		screen.buttonManager = Add<ButtonManager>("ButtonManager", "ButtonManager");
		screen.background = Texture("loadingBackground", 950, 500);
		screen.difficultyStripe = Texture("difficultyStripe", 950, 70);
		screen.difficultySelector = Texture("difficultySelector");
		screen.iconMaxMin = Texture("iconMaxMin");
		screen.iconSound = Texture("iconSound");
		screen.tutorialCheckboxOff = Texture("tutorialCheckboxOff");
		screen.tutorialCheckboxOn = Texture("tutorialCheckboxOn");
		screen.hintControls = Texture("hintControls");
		screen.portraitVsBorder = Texture("portraitVsBorder", 770, 220);
		screen.innerBar = Texture("loadingInnerBar", 390, 20);
		screen.outerBar = Texture("loadingOuterBar", 400, 30);
		// The list is filled from the array FighterPortraits returns. Index i is the dwarf at
		// index i of dwarves.
		screen.portraits = new List<Texture2D>(FighterPortraits());
		screen.hint1tex = Texture("hintMove");
		screen.hint2tex = Texture("hintHorizontalAttack");
		screen.hint3tex = Texture("hintVerticalAttack");
		screen.hint4tex = Texture("hintBlock");
		screen.hint5tex = Texture("hintPowerAttack");
		screen.hint6tex = Texture("hintPause");
		screen.nameStyleAsset = Style("loadingName", 24);
		screen.nameDarkerStyleAsset = Style("loadingNameDarker", 24);
		screen.tutorialStyleAsset = Style("loadingTutorial");
		screen.selectYourTrainingStyleAsset = Style("selectYourTraining", 20);
		screen.difficultyStyleAsset = Style("difficulty", 20);
		screen.hintControlsLabelsStyleAsset = Style("hintControlsLabels", 14);
	}

	/// <summary>The company's placeholder portraits, named "portrait_&lt;name&gt;" as the character selection's.</summary>
	static Texture2D[] FighterPortraits() {
		// ConvertAll gives one portrait per dwarf in the same order, at 300 × 230. That is the
		// size of the Portrait element in character selection and of Fighter's hudPortrait.
		return System.Array.ConvertAll(dwarves, d => Texture("portrait_" + d.ToLower(), 300, 230));
	}

	/// <summary>
	/// Builds the fight scene's world, cameras, floaters and managers. FightHud, FightScoring and
	/// the other parts later find these objects by name or tag.
	/// </summary>
	static void Fight() {
		Camera();
		Add<Master2D>("Master2D");
		Layout("MessageFloater", 225, 150, 500, 90);
		var ground = Add<BoxCollider>("Ground");
		// The box is centred at y -0.5 with height 1, so its top face lies at y 0 and spans 40 ×
		// 40. It sits on GroundLayer, the layer Fighter's Grounding masks for, and attack zones
		// ignore that layer.
		ground.gameObject.layer = Fighter.GroundLayer;
		ground.center = new Vector3(0, -0.5f, 0);
		ground.size = new Vector3(40, 1, 40);
		var arena = Add<Arena>("Arena", "Arena");
		// The start spots lie 1.5 either side of the centre and face each other, 3 units apart,
		// well inside the radius of 6.
		arena.radius = 6;
		arena.startPosition_blue = Place(Object("StartBlue", null, arena.transform), new Vector3(-1.5f, 0, 0), Vector3.right);
		arena.startPosition_red = Place(Object("StartRed", null, arena.transform), new Vector3(1.5f, 0, 0), Vector3.left);
		arena.gameObject.AddComponent<ArenaBoundaries>().arena = arena;
		Add<ActionAxis>("ActionAxis", "ActionAxis");
		Add<CutsceneManager>("CutsceneManager", "CutsceneManager");

		// The camera system: the fight camera under the control, the intro cutscenes on a layer above it.
		var system = Object("CameraSystem", "CameraSystem");
		var control = Object("CameraControl", "CameraControl", system.transform).AddComponent<CameraControl>();
		control.mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		// The main camera starts 8 back and 3 up, looking along +z at the arena.
		Place(control.mainCamera.gameObject, new Vector3(0, 3, -8), Vector3.forward);
		var fightCamera = Object("FightCamera", null, system.transform).AddComponent<CameraFocusOnFighters>();
		// The fight camera sits 3.5 behind and 2 above, looking at a point 1.2 up, per these
		// offsets.
		fightCamera.offset = new Vector3(0, 2, -3.5f);
		fightCamera.lookOffset = new Vector3(0, 1.2f, 0);
		control.mainScript = fightCamera;
		// The intro has two 2.5-second pans, 5 seconds in all. The first fades in from black and
		// the second ends on black.
		Cutscene intro = Cutscene("Intro", system.transform, (new Vector3(-6, 4, -6), new Vector3(0, 2, -5), 2.5f), (new Vector3(5, 2.5f, -4), new Vector3(2, 2, -4), 2.5f));
		// A single shot is both first and last, so it starts and ends on black. Its Vector3.zero
		// destination leaves it holding at (0, 4, -7) for 1.5 seconds.
		Cutscene nextRound = Cutscene("NextRound", system.transform, (new Vector3(0, 4, -7), Vector3.zero, 1.5f));

		// The message floaters on their pool (countdown, yields and victory).
		var floater = Object("MessageFloaterPrefab");
		var icon = floater.AddComponent<HUDIcon>();
		icon.rectangleSettings.element2DName = "MessageFloater";
		var f = floater.AddComponent<Floater>();
		f.element2D = "MessageFloater";
		f.icon = icon;
		// The floater's text is Regular at size 48 in white, drawn in the MessageFloater
		// rectangle.
		f.style = new TextGeneratorNew.StyleInfo { _font = Font("Regular"), _fontSize = 48, _color = Color.white };
		EngineHost.MakePrefab(floater);
		// The pool gets 4 copies of the message floater. MessageFloaters is handed the same
		// object.
		Add<FloaterPool>("FloaterPool", "FloaterPool").floaters = new[] { new FloaterPool.FloaterInfo { floater = floater, amount = 4 } };
		var messages = Add<MessageFloaters>("MessageFloaters");
		messages.floater = floater;

		// The managers: fighters, difficulty, scoring, events and the level phases linked through their unlocks.
		Transform managers = Object("Managers", "Managers").transform;
		var manager = Object("CombatantManager", "CombatantManager", managers).AddComponent<CombatantManager>();
		manager.arena = arena;
		manager.flockCreator = Object("Flock", null, managers).AddComponent<FlockCreator>();
		var difficulty = Object("DifficultyGUI", null, managers).AddComponent<DifficultyGUI>();
		difficulty.combatantManager = manager;
		difficulty.styleAsset = Style("difficulty");
		// The values are read right, counter, telegraph and sidestep. Easy reads an attack right
		// 40% of the time and wrong 60%. Showfight repeats Hard's numbers.
		difficulty.presets = new List<DifficultyGUI.DifficultyPreset> { Preset(DifficultyGUI.Mode.Easy, 0.4f, 0.2f, 0.35f, 0.3f), Preset(DifficultyGUI.Mode.Normal, 0.6f, 0.4f, 0.2f, 0.4f),
			Preset(DifficultyGUI.Mode.Hard, 0.8f, 0.6f, 0.15f, 0.5f), Preset(DifficultyGUI.Mode.Epic, 0.9f, 0.8f, 0.1f, 0.6f), Preset(DifficultyGUI.Mode.Showfight, 0.8f, 0.6f, 0.15f, 0.5f) };
		Object("BindingGame", null, managers).AddComponent<BindingGame>();
		Object("Scoring", null, managers).AddComponent<Scoring>().combatantManager = manager;
		Object("GameEvents", null, managers).AddComponent<GameEvents>();
		GameObject phases = Object("Phases", null, managers);
		var getCharacters = phases.AddComponent<PhaseGetCharacters>();
		// This CharacterProvider sits on the CombatantManager's object, which carries the tag the
		// loading scene's provider copies.
		getCharacters.characterProvider = manager.gameObject.AddComponent<CharacterProvider>();
		getCharacters.combatantManager = manager;
		getCharacters.characterShadow = Add<CharacterShadow>("CharacterShadow");
		var materials = phases.AddComponent<PhaseWaitForMaterials>();
		materials.gameObjects = new List<GameObject> { arena.gameObject };
		var introPan = phases.AddComponent<IntroPanPhase>();
		introPan.cutscene = intro;
		introPan.cutsceneNextRounds = nextRound;
		var countDown = phases.AddComponent<CountDownPhase>();
		countDown.gameCam = fightCamera;
		countDown.floater = messages;
		// The countdown starts from (0, 4, -7), the spot the NextRound shot holds.
		countDown.startOffset = new Vector3(0, 4, -7);
		countDown.startLookOffset = new Vector3(0, 1, 0);
		var bout = phases.AddComponent<GamePhase>();
		bout.floater = bout.victoryFloater = messages;
		var end = phases.AddComponent<GameEndPhase>();
		// The phases run in this order. Each phase unlocks only the next one, and the last unlocks
		// none.
		LevelPhase[] chain = { getCharacters, materials, introPan, countDown, bout, end };
		for (int i = 0; i < chain.Length; i++) {
			chain[i].unlocks = new List<LevelPhase>(i + 1 < chain.Length ? new[] { chain[i + 1] } : new LevelPhase[0]);
			chain[i].deactivates = new List<LevelPhase>();
			// Only the bout has a failure path: it unlocks the intro pan again, which plays the
			// next round's cutscene.
			chain[i].unlockOnFailure = new List<LevelPhase>(chain[i] == bout ? new LevelPhase[] { introPan } : new LevelPhase[0]);
		}
	}

	/// <summary>
	/// Builds the result screen: a score at the top, two stat columns and menu and rematch buttons.
	/// </summary>
	static void Result() {
		Camera();
		Layout("RESULTSCREEN_SCORE_TITLE", 375, 15, 200, 30, "RESULTSCREEN_SCORE", 375, 45, 200, 40,
			"RESULTSCREEN_MENU", 200, 420, 200, 50, "RESULTSCREEN_REMATCH", 550, 420, 200, 50);
		// The player column starts at x 50 and the enemy column at x 500. Both are 400 wide.
		foreach (var side in new[] { ("PLAYER", 50), ("ENEMY", 500) }) {
			int x = side.Item2;
			Layout(side.Item1 + "_BACKGROUND", x, 100, 400, 300, side.Item1 + "_NAME", x + 20, 110, 360, 30, side.Item1 + "_PORTRAIT", x + 20, 150, 120, 120);
			string[] stats = { "_ATTACKS", "_MISSES", "_BLOCKS", "_HITS" };
			// Stat rows are 35 apart: ATTACKS at y 150, MISSES 185, BLOCKS 220, HITS 255. Titles
			// span x+150 to x+330, where values begin; values end at x+380, 20 inside the
			// background.
			for (int i = 0; i < stats.Length; i++)
				Layout(side.Item1 + stats[i] + "_TITLE", x + 150, 150 + i * 35, 180, 30, side.Item1 + stats[i] + "_VALUE", x + 330, 150 + i * 35, 50, 30);
		}
		Add<Master2D>("Master2D");
		SharedGUI();
		var screen = Add<ResultScreen>("ResultScreen");
		screen.buttonManager = Add<ButtonManager>("ButtonManager", "ButtonManager");
		screen.buttonStyle = Style("button", 20);
		screen.scoreTitleStyle = Style("scoreTitle", 20);
		screen.scoreTextStyle = Style("scoreText", 32);
		screen.nameStyle = Style("resultName", 24);
		screen.statTextStyle = Style("statText");
		// The better stat's title is marked by its style; the placeholder shows it as a background.
		screen.statTextHightlightStyle = Style("statTextHighlight");
		// The highlight texture is set on both guiStyle and cachedStyle, so either style the
		// screen draws with shows it.
		screen.statTextHightlightStyle.guiStyle.normal.background = screen.statTextHightlightStyle.cachedStyle.normal.background = Texture("statHighlight");
		screen.statValueStyle = Style("statValue");
		screen.playerInfoBackground = Texture("playerInfoBackground", 400, 300);
		screen.portraits = FighterPortraits();
	}

	/// <summary>
	/// Places go and turns it so its forward is along the given vector. It returns the transform so
	/// calls can assign it directly.
	/// </summary>
	static Transform Place(GameObject go, Vector3 position, Vector3 forward) {
		go.transform.position = position;
		go.transform.rotation = Quaternion.LookRotation(forward);
		return go.transform;
	}

	// A cutscene of pans on camera layer 4, each shot from one spot to the next looking at the arena's centre; a shot
	// without a destination (Vector3.zero) holds its spot. The first starts on black, the last ends on black.
	static Cutscene Cutscene(string name, Transform parent, params (Vector3 from, Vector3 to, float seconds)[] shots) {
		// Each shot becomes a child with a CameraPanToTarget. Its From and To markers face back
		// along their own position vector, towards the world origin.
		var cutscene = Object(name, null, parent).AddComponent<Cutscene>();
		cutscene.cutsceneName = name;
		cutscene.shots = new List<CameraShot>();
		for (int i = 0; i < shots.Length; i++) {
			var pan = Object(name + "Shot" + i, null, cutscene.transform).AddComponent<CameraPanToTarget>();
			pan.originPos = Place(Object("From", null, pan.transform), shots[i].from, -shots[i].from);
			// A destination is only placed when it is nonzero, so a pan ending exactly at the
			// origin can't be written.
			if (shots[i].to != Vector3.zero) pan.destinationPos = Place(Object("To", null, pan.transform), shots[i].to, -shots[i].to);
			pan.duration = shots[i].seconds;
			// The shot lasts as long as its pan, for example 2.5 seconds for each intro shot.
			cutscene.shots.Add(new CameraShot { cameraScript = pan, shotDuration = shots[i].seconds, startOnBlack = i == 0, endOnBlack = i == shots.Length - 1 });
		}
		return cutscene;
	}

	// A difficulty: how often the computer reads an attack right and means to counter, how long its swings are
	// telegraphed and how often it sidesteps vertical attacks.
	static DifficultyGUI.DifficultyPreset Preset(DifficultyGUI.Mode mode, float right, float counter, float telegraph, float sidestep) {
		// right and counter become the single odds set built by Fighter.Odds. telegraph and
		// sidestep are copied as given.
		return new DifficultyGUI.DifficultyPreset { mode = mode, odds = Fighter.Odds(right, counter), telegraphSlowdownDuration = telegraph, chanceAtSidestepVertical = sidestep };
	}
}
