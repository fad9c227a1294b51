/*
 * Checks the fight's HUD, sound, pause screen and saved settings by running the game as its own
 * process through Play.Run and matching the text it prints. The HudRuleTests class checks the
 * engine-side rules behind them in-process. The fight script is run once, lazily, and its output
 * is shared by the two tests that read it, so those tests must only read it. Splitting an output
 * on "> show" puts everything before the first show in index 0. Each later piece holds one show's
 * printout and the commands after it, up to the next show. With ToFight, which shows the loading
 * screen, the first fight show is therefore index 2.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The fight's HUD, sound and pause screen from the start program: Thorin (blue, the player) against Balin on Easy.
public class HudTests {
	// The player blocks again and again (blocks, a parry, the computer's vertical attacks), then attacks until a round is won.
	static readonly Lazy<string> fight = new Lazy<string>(() => Play.Run(Play.ToFight + string.Concat(Enumerable.Repeat("key C 0.1\nshow\n", 50))
		+ string.Concat(Enumerable.Repeat("key X 0.1\nwait 0.5\nshow\nwait 0.9\n", 30))));

	/// <summary>
	/// Parses the first capture group of every match as an invariant-culture float, in match order;
	/// no match gives an empty array, which makes the Assert.Contains calls below fail.
	/// </summary>
	static float[] Numbers(string output, string pattern) {
		return Regex.Matches(output, pattern).Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
	}

	[Fact]
	public void HealthBarsRoundDotsScoreFloatersAndHintsFollowTheFight() {
		// The first read of fight.Value starts the process; later reads in any test get the same
		// text.
		string output = fight.Value;
		foreach (string s in new[] { "hud (10,10 60x60) tex=portrait_thorin", "hud (80,35 300x25) \"THORIN \"", "hud (880,10 60x60) tex=portrait_balin",
			"hud (570,35 300x25) \"BALIN \"", "\"BLOCK!\"", "\"SIDESTEP!\"", "\"COUNTER!\"" })
			Assert.Contains(s, output);
		// Red's bar is filled as far as red's health at every show, and it went down.
		var bars = Regex.Matches(output, @"\(570,10 300x20\) tex=healthBar fill=([-\d.]+)[^>]*Red Balin health ([-\d.]+)");
		// Each fill must equal health / 100 to three decimals, so a health of 85 must print
		// fill=0.85.
		Assert.All(bars, m => Assert.Equal(float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) / 100, float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 3));
		// A fill starting "0." means red's health fell below 100, and it also proves the bar
		// pattern matched at least once, which Assert.All alone would not.
		Assert.Contains(bars, m => m.Groups[1].Value.StartsWith("0."));
		// A filled dot at x 80 sits on blue's side and one at x 854 on red's, so either winner
		// passes.
		Assert.Matches(@"hud \((80|854),62 16x16\) tex=roundDotFilled", output);
		// The first digit 1-9 excludes a score of 0.
		Assert.Matches(@"hud \(400,28 150x35\) ""[1-9]\d* """, output);
		// Score, comment and message floaters rise from their places (y 190, 240, 150) and fade.
		Assert.Contains(Numbers(output, @"hud \(375,(\d+) 200x50\) ""\+\d+ """), y => y < 190);
		Assert.Contains(Numbers(output, @"hud \(300,(\d+) 350x40\) ""[A-Z! ]+ "" alpha="), y => y < 240);
		Assert.Contains(Numbers(output, @"hud \(225,(\d+) 500x90\) ""[A-Z0-9! ]+ "" alpha="), y => y < 150);
	}

	[Fact]
	public void MusicImpactsSwooshesAndClicksSoundTheAudioButtonMutesAndFullscreenSwitchesTheResolution() {
		string fought = fight.Value;
		// [^>]* keeps each match from running past the next echoed "> " command line, so the
		// message, the sound and the state must come from the same piece of output.
		Assert.Matches(@"""COUNTER!""[^>]*sound impactBlock[^>]*Blue Thorin health \S+ Parry", fought);
		Assert.Matches(@"sound impactBlock[^>]*Blue Thorin health \S+ Block", fought);
		Assert.Matches(@"sound impactHit[^>]*Red Balin health \S+ TakeHit", fought);
		Assert.Matches(@"sound swoosh", fought);
		// Here shows[2] is the first fight show, shows[3] comes after muting and an attack,
		// shows[4] after unmuting, shows[5] in fullscreen and shows[6] back in the window.
		string output = Play.Run(Play.ToFight + "show\nclick AV_AUDIO\nkey X 0.1\nwait 0.4\nshow\nclick AV_AUDIO\nwait 0.1\nshow\n"
			+ "click AV_FULLSCREEN\nwait 0.2\nshow\nclick AV_FULLSCREEN\nwait 0.2\nshow");
		// Index 1 holds the loading screen's show and the rest of ToFight, so the difficulty
		// click's sound lands there.
		string[] shows = output.Split("> show");
		Assert.Contains("sound click", shows[1]);
		Assert.Matches(@"sound fightMusic\n[^>]*screen 950x500", shows[2]);
		Assert.Matches(@"tex=audioOffHover[^>]*sound fightMusic volume=0\n[^>]*sound swoosh\w* volume=0", shows[3]);
		Assert.Matches(@"tex=audioOnHover[^>]*sound fightMusic\n", shows[4]);
		// In fullscreen the audio-visual button is laid out for 1920x1080, at 1688,1000 with a
		// size of 65x65.
		Assert.Matches(@"hud \(1688,1000 65x65\) tex=fullscreenOn[^>]*screen 1920x1080", shows[5]);
		Assert.Matches(@"hud \(835,462 32x32\) tex=fullscreenOff[^>]*screen 950x500", shows[6]);
		// After leaving fullscreen, blue's health bar is back at its 950x500 place.
		Assert.Contains("hud (80,10 300x20) tex=healthBar", shows[6]);
	}

	[Fact]
	public void ThePauseScreenStopsTimeAndItsButtonsContinueSetTheQualityExitAndStartTheDemo() {
		// Paused during the intro: the countdown's difficulty scale does not end the pause.
		string output = Play.Run(Play.ToLoading + "click DifficultySelectorEasy\nshow\nwait 2\nkey Escape\nkey Space\nwait 0.5\nshow\nwait 5\nshow\n"
			+ "click PAUSE_CONTINUE_BUTTON\nwait 0.3\nshow\nwait 3\n"
			+ "click AV_SETTINGS\nwait 0.3\nclick PAUSE_GRAPHICSSETTINGS_GREAT_TEXT\nwait 0.1\nshow\nclick PAUSE_GRAPHICSSETTINGS_GOOD_TEXT\nwait 0.1\nshow\n"
			+ "click PAUSE_MENU_BUTTON\nwait 0.5\nshow\nclick POPUP_NO\nwait 0.5\nshow\nclick PAUSE_DEMO_BUTTON\nwait 0.5\nclick POPUP_YES\nwait 1\nkey Space\nwait 5\nshow\n"
			+ "key Escape\nwait 0.3\nclick PAUSE_MENU_BUTTON\nwait 0.5\nclick POPUP_YES\nwait 0.5\nshow\nwait 1");
		// Pieces: 2 paused in the intro, 3 five seconds later, 4 after Continue, 5 and 6 after
		// choosing Great and Good, 7 the Menu popup, 8 after No and the demo start, 9 in the demo,
		// 10 after Exit.
		string[] shows = output.Split("> show");
		// Gathers every line starting "combatant" so that two shows can be compared line for line.
		string Combatants(string show) { return string.Join("\n", Regex.Matches(show, "combatant .*").Select(m => m.Value)); }
		Assert.Matches(@"label \(325,30 300x50\) ""PAUSED""[^>]*time scale 0\.000001 ", shows[2]);
		// Identical combatant lines five seconds apart mean nothing moved while paused.
		Assert.Equal(Combatants(shows[2]), Combatants(shows[3]));
		Assert.Matches(@"time scale 1 quality Fantastic effects BloomAndLensFlares SunShafts", shows[4]);
		Assert.DoesNotContain("PAUSED", shows[4]);
		// The selector texture moves to the chosen row (y 180 for Great, 140 for Good) and the
		// effects list shrinks with the quality.
		Assert.Matches(@"texture \(65,180 200x35\) tex=graphicsSettingsSelector[^>]*quality Great effects BloomAndLensFlares\n", shows[5]);
		Assert.Matches(@"texture \(65,140 200x35\) tex=graphicsSettingsSelector[^>]*quality Good effects\n", shows[6]);
		Assert.Matches(@"""Are you sure\?""[^>]*button \(345,235 120x45\) ""Yes""[^>]*button \(485,235 120x45\) ""No""", shows[7]);
		Assert.Matches(@"button \(375,210 200x45\) ""DEMO""\n", shows[8]);
		// The demo: the fight again with Thorin fighting on his own, then Exit fades to black and leaves for the selection.
		Assert.Matches("loading scene " + Scenes.FightSceneName + @"[^>]*> key Space\nSHOWFIGHT!", shows[8]);
		// The negative lookahead fails if Thorin still stands at (-1.5, 0.0, 0.0); any other
		// position shows he moved on his own.
		Assert.Matches(@"Blue Thorin health \S+ \w+ at \((?!-1\.5, 0\.0, 0\.0)", shows[9]);
		// Half a second after Exit, a full-screen black texture at depth -1000 has an alpha
		// between 0.7 and 0.9.
		Assert.Matches(@"texture \(0,0 950x500\) tex=black depth=-1000 alpha=0\.[789]", shows[10]);
		Assert.Contains("loading scene CharacterSelectionScreen", shows[10]);
	}

	[Fact]
	public void AudioAndQualityChosenInOneRunAreTheSettingsOfTheNext() {
		// Both runs use this one file; Play.Run deletes only the files it creates itself, so this
		// test deletes the file in finally.
		string prefs = Path.GetTempFileName();
		try {
			Play.Run(Play.ToFight + "click AV_AUDIO\nclick AV_SETTINGS\nwait 0.3\nclick PAUSE_GRAPHICSSETTINGS_GOOD_TEXT\nwait 0.1", prefs: prefs);
			string[] shows = Play.Run(Play.ToFight + "show", prefs: prefs).Split("> show");
			// Index 2 is the second run's first fight show, which already carries the mute and the
			// Good quality chosen in the first run.
			Assert.Matches(@"tex=audioOff[^>]*sound fightMusic volume=0\n[^>]*quality Good effects\n", shows[2]);
		} finally {
			File.Delete(prefs);
		}
	}

	[Fact]
	public void TheBarsAndRoundDotsStayHiddenThroughTheIntroAndFadeInAtTheStart() {
		string[] shows = Play.Run(Play.ToLoading + "click DifficultySelectorEasy\nwait 2\nshow\nkey Space\nwait 0.2\nshow").Split("> show");
		// Index 1 is two seconds into the intro, where neither bars nor round dots may be drawn.
		Assert.DoesNotMatch("tex=(healthBar|roundDot)", shows[1]);
		// An alpha of 0.1 to 0.99 just after Space shows the fade-in has begun but not ended.
		Assert.Matches(@"hud \(80,10 300x20\) tex=healthBar alpha=0\.[1-9][^>]*hud \(80,62 16x16\) tex=roundDotEmpty alpha=0\.[1-9]", shows[2]);
	}

	[Fact]
	public void ThePagesSetPausedPausesTheFight() {
		// The "page" command sends SetPaused to the PauseScreen object, as the hosting page would.
		string output = Play.Run(Play.ToFight + "page GetUnity().SendMessage('PauseScreen', 'SetPaused', 'true')\nwait 0.5\nshow");
		Assert.Matches(@"""PAUSED""[^>]*time scale 0\.000001 ", output.Split("> show")[2]);
	}
}

// The rules these rest on (in-process).
[Collection("Engine")]
public class HudRuleTests {
	/// <summary>
	/// The static constructor registers the empty HudRules scene once, before any test of the class
	/// runs.
	/// </summary>
	static HudRuleTests() { EngineHost.AddScene("HudRules", () => { }); }

	[Fact]
	public void TimeManagerMultipliesTheBaseScaleByEachOwnersModifierAndDropsDestroyedOwners() {
		// An empty scene first: the owners left by earlier tests' scenes are dropped.
		Application.LoadLevel("HudRules");
		// Three frames let the load finish and owners of destroyed objects be dropped.
		for (int i = 0; i < 3; i++) EngineHost.Frame();
		// Setting Time.timeScale sets the base that the modifiers multiply.
		Time.timeScale = 0.5f;
		GameObject a = new GameObject("a"), b = new GameObject("b");
		TimeManager.AddTimeModifier(a, 0.5f);
		TimeManager.AddTimeModifier(b, 0.1f);
		// 0.5 x 0.5 x 0.1 = 0.025.
		Assert.Equal(0.025f, Time.timeScale, 5);
		TimeManager.AddTimeModifier(a, 1);
		// Adding for an owner that already has a modifier replaces it: 0.5 x 1 x 0.1 = 0.05.
		Assert.Equal(0.05f, Time.timeScale, 5);
		UnityEngine.Object.Destroy(b);
		for (int i = 0; i < 3; i++) EngineHost.Frame();
		// Once b's object is destroyed its 0.1 is dropped, leaving 0.5 x 1.
		Assert.Equal(0.5f, Time.timeScale, 5);
		TimeManager.RemoveTimeModifier(a);
		Assert.Equal(0.5f, Time.timeScale, 5);
		// Restores the normal scale for later tests in the collection.
		Time.timeScale = 1;
	}

	[Fact]
	public void TextShadowsDrawBehindTheTextInTheStylesFont() {
		Application.LoadLevel("HudRules");
		EngineHost.Frame();
		new GameObject("Master2D").AddComponent<Master2D>();
		var style = new TextGeneratorNew.StyleInfo(Scenes.Font("Regular"), 20, TextAnchor.MiddleCenter, Color.white, Color.black, new Vector2(1, -1));
		new TextGeneratorNew(200, 50, style).text = "Hello";
		Transform camera = GameObject.FindWithTag("TextGenerator").transform;
		// The shadow's render queue is one below the foreground's, so it is drawn first and ends
		// up behind.
		Assert.Equal(camera.Find("foreground").GetComponent<GUIText>().material.renderQueue - 1, camera.Find("dropshadow 0").GetComponent<GUIText>().material.renderQueue);
	}

	[Fact]
	public void AnIconFadesFromItsOwnAlphaShowsTheRestOfACutoffAndLeavesItsLayerWhenDestroyed() {
		Application.LoadLevel("HudRules");
		EngineHost.Frame();
		var layer = new GameObject("Main Camera").AddComponent<Camera>().gameObject.AddComponent<HUDIconLayer>();
		new GameObject("Master2D").AddComponent<Master2D>();
		HUDIcon Icon() {
			var icon = new GameObject("Icon").AddComponent<HUDIcon>();
			(icon.texture, icon.rectangleSettings.rect) = (Scenes.Texture("icon"), new Rect(100, 100, 200, 100));
			return icon;
		}
		HUDIcon faded = Icon(), cut = Icon();
		cut.cutoffSettings.bottom = 0.5f;
		EngineHost.Frame();
		// The texture's upper half fills the rectangle's upper half: screen y 400 down to 350 (from the bottom).
		Vector3[] corners = cut.GetComponent<MeshFilter>().mesh.vertices;
		// Converts mesh corner i to a rounded screen y; the screen is 500 high, so the rect top at
		// 100 is 400 from the bottom and its middle at 150 is 350.
		float Y(int i) { return Mathf.Round(layer.camera.WorldToScreenPoint(cut.transform.TransformPoint(corners[i])).y); }
		Assert.Equal((400f, 350f), (Y(0), Y(2)));
		// Under a half-faded layer a fade starts from the icon's own alpha: 0.1 s into one second it shows 0.5 x 0.9.
		layer.alpha = 0.5f;
		faded.FadeAlphaTo(0, 1);
		for (int i = 0; i < 3; i++) EngineHost.Frame();
		// Three frames into the one-second fade have taken the icon from 0.5 only a little way
		// towards 0.
		Assert.InRange(faded.alpha, 0.4f, 0.5f);
		GameObject gone = faded.gameObject;
		UnityEngine.Object.Destroy(gone);
		EngineHost.Frame();
		// The layer no longer calls the destroyed icon (whose update would give its object a new renderer).
		layer.alpha = 1;
		Assert.Empty(gone.GetComponents<MeshRenderer>());
	}

	/// <summary>
	/// Counts resolution callbacks so the test can check that the master called it.
	/// </summary>
	class Listener : Master2D.IResolutionListener {
		public int heard;
		public void OnResolutionChanged(int oldWidth, int oldHeight) { heard++; }
	}

	[Fact]
	public void TheFirstMasterLaysOutAndTellsItsListenersPastAnObjectTaggedWithoutTheScript() {
		Application.LoadLevel("HudRules");
		EngineHost.Frame();
		new GameObject("Stray").tag = "Element2D";
		var element = new GameObject("A").AddComponent<Element2D>();
		(element.tag, element.identifier, element.rect) = ("Element2D", "A", new Rect(100, 100, 200, 100));
		// A second master leaves at once; the first registers and lays out A, passing over the object without the script.
		new GameObject("Master2D").AddComponent<Master2D>();
		// Only the first master is expected to stay.
		new GameObject("Master2D").AddComponent<Master2D>();
		for (int i = 0; i < 3; i++) EngineHost.Frame();
		var listener = new Listener();
		Master2D.SubscribeToResolutionUpdates(listener);
		// Doubling 950x500 to 1900x1000 doubles A's rect from (100,100,200,100) to
		// (200,200,400,200).
		Screen.SetResolution(1900, 1000, false);
		for (int i = 0; i < 3; i++) EngineHost.Frame();
		// The screen goes back to 950x500 for later tests; no frame runs before the assert, so A
		// keeps its doubled layout.
		Screen.SetResolution(950, 500, false);
		Assert.Equal((new Rect(200, 200, 400, 200), true), (Master2D.Rectangle("A"), listener.heard > 0));
	}

	[Fact]
	public void AChannelPlaysAtItsQuietestModifierAndItsPlayersFollow() {
		// The channel is shared, so every modifier added here is removed again by the end.
		Channel voices = Channel.GetChannel(Channel.Identifier.VOICES);
		var asset = ScriptableObject.CreateInstance<AudioAsset>();
		(asset.clip, asset.channelId, asset.desiredVolume) = (new AudioClip("voice", 1), Channel.Identifier.VOICES, 0.5f);
		var player = new GameObject("Voice").AddComponent<AudioPlayer>();
		player.PlayAsset(asset);
		GameObject a = new GameObject("a"), b = new GameObject("b");
		voices.AddVolumeModifier(a, 0.8f);
		voices.AddVolumeModifier(b, 0.3f);
		// The channel plays at its lowest modifier, 0.3, and the player at the asset's 0.5 x 0.3 =
		// 0.15.
		Assert.Equal((0.3f, 0.15f), (voices.GetVolume(), player.source.volume));
		voices.RemoveVolumeModifier(b);
		// Without b the lowest is 0.8, so the player plays at 0.5 x 0.8 = 0.4.
		Assert.Equal((0.8f, 0.4f), (voices.GetVolume(), player.source.volume));
		voices.RemoveVolumeModifier(a);
		// With no modifiers left the channel is at 1 and the player at the asset's own 0.5.
		Assert.Equal((1f, 0.5f), (voices.GetVolume(), player.source.volume));
	}
}
