/*
 * Tests the game's debugging aids against the static in-process engine host. Each test builds its
 * objects in an empty scene, then drives frames, keys and mouse clicks through EngineHost and
 * Input. It checks component state, the text of GUI.Draws and EngineHost.Errors. The constructor
 * and Dispose both reset to the empty "AidTests" scene that the static constructor registers.
 * Fighters builds an arena, the managers and two placed fighters for the tests that need
 * combatants. One test instead runs the whole game through Play.Run and searches its text output;
 * the shared "Engine" collection keeps xUnit from running these tests in parallel with others that
 * share the engine.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The debugging aids: the fight's from the start program, then each placed in an empty scene as a test scene would hold
// it (in-process; one collection: the engine is static).
[Collection("Engine")]
public class AidTests : System.IDisposable {
	/// <summary>
	/// The scene's builder adds nothing, so loading "AidTests" by name, as Dispose and the reload
	/// test do, clears every object the previous test built.
	/// </summary>
	static AidTests() { EngineHost.AddScene("AidTests", () => { }); }

	public AidTests() {
		EngineHost.DataPath = Path.Combine(System.AppContext.BaseDirectory, "data");
		// Running the same reset before a test as after it means the test starts clean even if a
		// test from another class left objects, a time scale or errors behind.
		Dispose();
	}
	// Each test starts and ends in an empty scene at time scale 1.
	public void Dispose() {
		Application.LoadLevel("AidTests");
		EngineHost.Frame();
		Time.timeScale = 1;
		// Errors are cleared last so that anything logged while the old scene was torn down can't
		// fail the next test's Assert.Empty(EngineHost.Errors).
		EngineHost.Errors.Clear();
	}

	/// <summary>
	/// Runs 1 + floor(seconds / FrameTime) frames, so even Wait(0) runs one frame; for example,
	/// with a frame time of 0.1 s, Wait(0.25f) runs 1 + 2 = 3 frames.
	/// </summary>
	static void Wait(float seconds) { for (int i = 0; i < 1 + (int)(seconds / EngineHost.FrameTime); i++) EngineHost.Frame(); }
	/// <summary>
	/// Holds the key for exactly one frame and releases it on the next, so each call costs two
	/// frames.
	/// </summary>
	static void Key(KeyCode key) { Input.SetKey(key, true); EngineHost.Frame(); Input.SetKey(key, false); EngineHost.Frame(); }
	static void Click(float x, float y) {
		// Click coordinates are given from the top of the screen, but the mouse position counts y
		// from the bottom, so a click at y = 10 lands 10 pixels below the top edge.
		Input.SetMousePosition(new Vector3(x, Screen.height - y, 0));
		Input.SetMouseButton(0, true);
		EngineHost.Frame();
		Input.SetMouseButton(0, false);
		EngineHost.Frame();
	}
	/// <summary>
	/// Joins the GUI draw records one per line, so tests can look for a drawn label, button or
	/// toggle by substring or regex.
	/// </summary>
	static string Shown() { return string.Join("\n", GUI.Draws); }
	// A test scene's fighters: Thorin (blue) and Balin (red) placed face to face in an arena, and the managers (the brain asks
	// for their BindingGame) with TralalaSendCharactersLoaded handing them to the CombatantManager in place of PhaseGetCharacters.
	static TralalaSendCharactersLoaded Fighters() {
		// The game-state event is static, so subscribers from earlier tests' managers are dropped
		// before this scene's managers subscribe.
		GameEvents.gameStateEvent.Clear();
		Fighter.Register();
		return EngineHost.Build(() => {
			var arena = Add<Arena>("Arena");
			arena.tag = "Arena";
			Add<CutsceneManager>("CutsceneManager").tag = "CutsceneManager";
			(arena.startPosition_blue, arena.startPosition_red) = (new GameObject("StartBlue").transform, new GameObject("StartRed").transform);
			var managers = new GameObject("Managers") { tag = "Managers" };
			var manager = managers.AddComponent<CombatantManager>();
			(manager.arena, manager.flockCreator) = (arena, managers.AddComponent<FlockCreator>());
			managers.AddComponent<BindingGame>();
			var tralala = managers.AddComponent<TralalaSendCharactersLoaded>();
			tralala.combatantManager = manager;
			// The fighters stand 3 units apart on the x axis, facing each other: Thorin at x =
			// -1.5 looks along +x and Balin at x = +1.5 looks along -x, so their middle is the
			// origin.
			tralala.blue = (GameObject)Object.Instantiate(Fighter.Prefab("Thorin"), new Vector3(-1.5f, 0, 0), Quaternion.LookRotation(Vector3.right));
			tralala.red = (GameObject)Object.Instantiate(Fighter.Prefab("Balin"), new Vector3(1.5f, 0, 0), Quaternion.LookRotation(Vector3.left));
			(tralala.blue.name, tralala.red.name) = ("Thorin", "Balin");
			return tralala;
		});
	}

	static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }
	/// <summary>
	/// Every clip is 0.5 s long and shares the wrap mode passed in, all on one "Character" object.
	/// </summary>
	static Animation Clips(WrapMode wrap, params string[] names) {
		var animation = Add<Animation>("Character");
		foreach (string n in names) animation.AddClip(new AnimationClip(n, 0.5f, wrap), n);
		return animation;
	}

	[Fact]
	public void TimeTestSetsTheTimeScaleItHolds() {
		Add<TimeTest>("TimeTest").timeScale = 0.5f;
		Wait(0.1f);
		// At a time scale of 0.5, each frame's deltaTime is half the engine's frame time; for
		// example, a frame time of 0.02 s gives 0.01 s.
		Assert.Equal((0.5f, 0.5f * EngineHost.FrameTime), (Time.timeScale, Time.deltaTime));
	}

	[Fact]
	public void DebugMonitorTurnsItselfOffAtStart() {
		var monitor = Add<DebugMonitor>("DebugMonitor");
		// One frame is enough because Start runs within it, and that is where the monitor turns
		// itself off.
		EngineHost.Frame();
		Assert.False(monitor.enabled);
	}

	[Fact]
	public void TestAnimControlPlaysTheAttackOnLeftControlAndFadesItOutAtItsEnd() {
		var control = Add<TestAnimControl>("TestAnimControl");
		(control.animator, control.attak) = (Clips(WrapMode.Once, "Attack"), "Attack");
		Key(KeyCode.LeftControl);
		// After the two key frames and 0.2 s more, the clip is still inside its 0.5 s length, so
		// it is playing and mostly faded in.
		Wait(0.2f);
		Assert.True(control.animator.IsPlaying("Attack") && control.animator["Attack"].weight > 0.5f);
		// By now more than 0.5 s has passed, so the Once clip has reached its end and faded out to
		// a weight of 0.
		Wait(0.6f);
		Assert.Equal(0f, control.animator["Attack"].weight);
	}

	[Fact]
	public void TestAnimScrippieLayersTheUpperClipOverTheBaseWithASineWeight() {
		var scrippie = Add<TestAnimScrippie>("TestAnimScrippie");
		(scrippie.animator, scrippie.animBase, scrippie.animUp) = (Clips(WrapMode.Loop, "Idle", "Wave"), "Idle", "Wave");
		Wait(1);
		AnimationState idle = scrippie.animator["Idle"], wave = scrippie.animator["Wave"];
		Assert.Equal((1, 1f, 2, true), (idle.layer, idle.weight, wave.layer, wave.enabled));
		// The sine's range of -1 to 1 is mapped to 0 to 1; for example, at t = π/2 the weight is
		// 1. The comparison is to 4 decimal places because it reads the level time after the frame
		// that set the weight.
		Assert.Equal((Mathf.Sin(Time.timeSinceLevelLoad) + 1) / 2, wave.weight, 4);
	}

	[Fact]
	public void CycleCampositionsStepsThroughThePositionsWrappingAndHandsTheRotationToMouseLook() {
		var spots = new List<Transform>();
		for (int i = 0; i < 3; i++) {
			var spot = new GameObject("Spot" + i).transform;
			(spot.position, spot.rotation) = (new Vector3(i, 2, -5), Quaternion.Euler(0, 30 * i, 0));
			spots.Add(spot);
		}
		var cycle = Add<CycleCampositions>("Camera");
		cycle.cameraPosition = spots;
		cycle.gameObject.AddComponent<MouseLook>();
		EngineHost.Frame();
		Assert.Equal(spots[0].position, cycle.transform.position);
		Key(KeyCode.RightArrow);
		Assert.Equal((1, spots[1].position), (cycle.currentCam, cycle.transform.position));
		Key(KeyCode.LeftArrow);
		// Two left steps from index 1 go 1 → 0 → 2, which checks that stepping below the first
		// spot wraps to the last.
		Key(KeyCode.LeftArrow);
		Assert.Equal((2, spots[2].position), (cycle.currentCam, cycle.transform.position));
		// The camera also carries MouseLook, and the rotation must still match spot 2's, to within
		// 0.01 degrees, after the handover.
		Assert.True(Quaternion.Angle(spots[2].rotation, cycle.transform.rotation) < 0.01f);
	}

	[Fact]
	public void CameraMouseLookLocksTheCursorAndTurnsAgainstTheMouse() {
		Input.SetMousePosition(new Vector3(400, 200, 0));
		// A frame runs at the start position before the look exists, so only the later move of
		// (+10, +5) counts as mouse movement.
		EngineHost.Frame();
		var look = Add<CameraMouseLook>("Camera");
		(look.sensitivityX, look.sensitivityY) = (10, 10);
		EngineHost.Frame();
		Input.SetMousePosition(new Vector3(410, 205, 0));
		EngineHost.Frame();
		Assert.True(Screen.lockCursor);
		Vector3 angles = look.transform.localEulerAngles;
		// The move right and up turns the camera by -10 degrees of yaw and -5 of pitch, which
		// localEulerAngles report as 350 and 355; the values are rounded to whole degrees.
		Assert.Equal((355f, 350f), ((float)System.Math.Round(angles.x), (float)System.Math.Round(angles.y)));
	}

	// The fight from the start program: what the game shows of its aids.
	[Fact]
	public void TheFightHidesQualityDifficultyAndFrameRateAtStartShowsTheJoysticksAndFTogglesFullScreen() {
		string output = Play.Run(Play.ToLoading + "wait 1\nclick DifficultySelectorEasy\nwait 4\nshow\nkey F\nkey F");
		// The output is cut from the fight scene's marker on. If that scene never loads, IndexOf
		// gives -1 and Substring throws, failing the test.
		string fight = output.Substring(output.IndexOf("scene " + Scenes.FightSceneName));
		Assert.Contains("label (250,430 230x60) \"Joysticks connected: \"", fight);
		Assert.DoesNotContain("SHOW", fight);
		Assert.DoesNotContain("label (25,450", fight);
		Assert.Contains("FullScreen Resolution = (1920x1080)", fight);
		// Splitting on the metric's text and subtracting one counts how often it appears: one line
		// for each of the two F presses.
		Assert.Equal(2, fight.Split("CustomMetric ToggleFullScreen").Length - 1);
	}

	// The same aids in a test scene with the fight's managers, ticked on as in the editor (the difficulty panel twice:
	// its first Start turns it off again).
	[Fact]
	public void TheFightsAidsTickedOnShowTheirPanelsWhoseComboBoxesTogglesAndPresetsWork() {
		// The static mode is set before the build, and later the Easy button is expected to be
		// drawn disabled as the current mode.
		DifficultyGUI.mainMode = DifficultyGUI.Mode.Easy;
		var tralala = Fighters();
		var difficulty = EngineHost.Build(() => {
			Add<Master2D>("Master2D");
			Add<Camera>("Main Camera").tag = "MainCamera";
			var gui = tralala.gameObject.AddComponent<DifficultyGUI>();
			gui.combatantManager = tralala.combatantManager;
			foreach (DifficultyGUI.Mode mode in new[] { DifficultyGUI.Mode.Easy, DifficultyGUI.Mode.Normal, DifficultyGUI.Mode.Hard, DifficultyGUI.Mode.Epic })
				gui.presets.Add(new DifficultyGUI.DifficultyPreset { mode = mode, odds = Fighter.Odds(0.5f, 0.5f) });
			// The private Scenes.FightAids adds the aids as the fight scene does. The
			// QualitySettingsGUI found below comes from it, because the builder above adds none.
			typeof(Scenes).GetMethod("FightAids", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
			return gui;
		});
		var quality = (QualitySettingsGUI)Object.FindObjectOfType(typeof(QualitySettingsGUI));
		Wait(0.2f);
		// The aids hide themselves at start, so no SHOW button is drawn yet.
		Assert.DoesNotContain("SHOW", Shown());
		quality.enabled = difficulty.enabled = quality.GetComponent<FPSCounter>().enabled = true;
		Wait(0.6f);
		difficulty.enabled = true;
		EngineHost.Frame();
		// The frame-rate label must show a two-digit rate with one decimal place, 10.0 to 99.9, at
		// (25,450).
		Assert.Matches("label \\(25,450 300x20\\) \"[1-9][0-9]\\.0\"", Shown());
		// SHOW, then antialiasing 4x, vsync every 2nd, terrain as the model (each list opens under its box), bloom off.
		Click(825, 490);
		foreach (var (x, y) in new[] { (880, 305), (880, 365), (880, 335), (880, 395), (880, 365), (880, 405), (910, 395) }) Click(x, y);
		Assert.Contains("label (715,295 110x20) \"AntiAliasing\"", Shown());
		Assert.Contains("toggle (900,415 20x20) \"[x] \"", Shown());
		// The tuple compares all five settings at once: antialiasing, vsync count, which terrain
		// object is active, and the bloom component's state.
		Assert.Equal((4, 2, true, false, false), (QualitySettings.antiAliasing, QualitySettings.vSyncCount, quality.terrainModel.activeSelf, quality.terrainTerrain.activeSelf, quality.bloomFlares.enabled));
		Click(825, 280);
		// The click at (825,280) closes the quality panel, so its "AntiAliasing" label is no
		// longer drawn.
		Assert.DoesNotContain("\"AntiAliasing\"", Shown());
		Click(125, 10);
		// The click at (125,10) opens the difficulty panel, where the current mode, Easy, is drawn
		// as a disabled button.
		Assert.Contains("button (20,30 210x30) \"Easy\" disabled", Shown());
		Click(125, 125);
		Assert.Equal(DifficultyGUI.Mode.Hard, DifficultyGUI.mainMode);
		// After Hard is picked, the panel is back to its collapsed SHOW button at (10,0).
		Assert.Contains("button (10,0 230x20) \"SHOW\"", Shown());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TralalaHandsThePlacedFightersToTheManagerAndAnnouncesThem() {
		var heard = new List<GameEventType>();
		var tralala = Fighters();
		// The test subscribes after Fighters has cleared the event but before the first frame, so
		// every event the scene sends is heard.
		GameEvents.gameStateEvent.Subscribe(heard.Add);
		EngineHost.Frame();
		// The handover doesn't happen on the first frame, so the manager has no fighters yet; it
		// does after 0.1 s more.
		Assert.Null(tralala.combatantManager.blue);
		Wait(0.1f);
		CombatantManager manager = tralala.combatantManager;
		Assert.Equal((tralala.blue, tralala.red, Combatant.Colour.Blue, Combatant.Colour.Red), (manager.blue.gameObject, manager.red.gameObject, manager.blue.colour, manager.red.colour));
		Assert.Equal((ControlMode.Player1, ControlMode.AI), (manager.blue.controlMode, manager.red.controlMode));
		// Exactly one event, CharactersLoaded, must be heard, so a repeated announcement would
		// fail the test.
		Assert.Equal(new[] { GameEventType.CharactersLoaded }, heard);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TempReloadSceneWhenDeadNamesTheWinnerWhenAFighterDiesAndReloadsOnQ() {
		var tralala = Fighters();
		EngineHost.Build(() => {
			var reload = Add<TempReloadSceneWhenDead>("Reload");
			(reload.winStyleAsset, reload.combatantManager, reload.sceneToLoad) = (Scenes.Style("win"), tralala.combatantManager, "AidTests");
			return reload;
		});
		Wait(0.1f);
		// Dropping Balin's health to 0 makes Thorin the winner whose name the next frame's labels
		// show.
		tralala.red.GetComponent<HealthStatus>()._health = 0;
		EngineHost.Frame();
		Assert.Contains("label (275,125 400x50) \"THORIN WINS!\"", Shown());
		Assert.Contains("label (275,175 400x50) \"Press Q to play again.\"", Shown());
		Key(KeyCode.Q);
		// After the reload, the destroyed component compares equal to null through Unity's object
		// equality, even though the reference itself remains.
		Assert.True(tralala == null);
	}

	[Fact]
	public void SimpleCameraControlKeepsTheCameraAtItsStartDistanceAcrossTheFightersLookingAtTheirMiddle() {
		var tralala = Fighters();
		// Both under players' keys, so that they stand where they were placed.
		tralala.red.GetComponent<BrainToggler>().SetControlMode(ControlMode.Player2);
		Wait(0.1f);
		var camera = EngineHost.Build(() => {
			var main = Add<Camera>("Main Camera");
			(main.tag, main.transform.position) = ("MainCamera", new Vector3(4, 3, -8));
			main.gameObject.AddComponent<CameraControl>().mainScript = main.gameObject.AddComponent<SimpleCameraControl>();
			return main.transform;
		});
		Wait(3);
		// The camera starts at (4,3,-8), a horizontal distance of √(16 + 64) ≈ 8.94 from the
		// origin. After 3 s it should sit at the same height and distance on -z, square across the
		// fighters' line, within 0.05.
		Assert.True((new Vector3(0, 3, -System.MathF.Sqrt(16 + 64)) - camera.position).magnitude < 0.05f);
		// The camera must look at a point 0.9 above the fighters' middle, to within 1 degree.
		Assert.True(Vector3.Angle(new Vector3(0, 0.9f, 0) - camera.position, camera.forward) < 1);
	}

	[Fact]
	public void TEST_WeaponGlowTurnsTheWeaponRedWhileItsFightersCounterWindowIsOpen() {
		CombatantManager manager = Fighters().combatantManager;
		Wait(0.1f);
		var glow = EngineHost.Build(() => {
			var sword = new GameObject("Sword");
			sword.transform.parent = manager.blue.GetComponent<LimbLookup>().GetLimb("lefthand");
			// The sword hangs from Thorin's lefthand limb, and its single material sets no _Color.
			sword.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Weapon")) };
			var test = sword.AddComponent<TEST_WeaponGlowWhenParryOpen>();
			(test.parryCounterWindow, test.weaponPower) = (manager.blue.GetComponent<ParryCounterWindow>(), manager.blue.GetComponent<WeaponPower>());
			return test;
		});
		EngineHost.Frame();
		// Balin's horizontal attack is parried by Thorin, which opens Thorin's counter window.
		manager.blue.OnReceiveWeaponImpact(new CombatHitEvent(manager.red, manager.blue, CombatActionType.AttackHorizontal, WeaponContacts.WeaponContactType.Parry, 0));
		EngineHost.Frame();
		Assert.Equal(Color.red, glow.renderer.material.color);
		Wait(0.5f);
		// Once the window has closed, the colour is back to white, which is also what
		// Material.GetColor gives for a _Color that was never set.
		Assert.Equal(Color.white, glow.renderer.material.color);
		Assert.Empty(EngineHost.Errors);
	}
}
