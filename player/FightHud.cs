// The fight scene's HUD, sound and pause screen, added to what Fight() built: the object tagged "HUD" with its camera
// layer (HUDIconLayer), the health bars, round win dots, score, player hints and the audio/fullscreen/settings buttons;
// PauseScreen with its Popup; the music, ambience, impact sounds and the swooshes the fighters' CharacterSounds name
// (ManagedAudio); the image effects each quality level allows. Runs after Fight() while the scene builds.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// Lays out the HUD, pause and popup elements, then builds their objects. It finds Managers,
	/// MainCamera and CameraControl by tag, so it needs Fight() to have built them. FindWithTag
	/// returns null for a missing tag, and the member access on that null throws.
	/// </summary>
	static partial void FightHud() {
		Layout("HB_LeftPortrait", 10, 10, 60, 60, "HB_LeftBar", 80, 10, 300, 20, "HB_LeftName", 80, 35, 300, 25,
			"HB_RightPortrait", 880, 10, 60, 60, "HB_RightBar", 570, 10, 300, 20, "HB_RightName", 570, 35, 300, 25,
			"RW_Left1", 80, 62, 16, 16, "RW_Left2", 100, 62, 16, 16, "RW_Right1", 854, 62, 16, 16, "RW_Right2", 834, 62, 16, 16,
			"SCORE_TITLE", 400, 8, 150, 20, "SCORE_VALUE", 400, 28, 150, 35,
			"AV_FULLSCREEN", 835, 462, 32, 32, "AV_AUDIO", 872, 462, 32, 32, "AV_SETTINGS", 909, 462, 32, 32,
			"PAUSE_TITLE", 325, 30, 300, 50, "PAUSE_CONTINUE_BUTTON", 375, 100, 200, 45, "PAUSE_MENU_BUTTON", 375, 155, 200, 45,
			"PAUSE_DEMO_BUTTON", 375, 210, 200, 45, "PAUSE_DEMO_DESCRIPTION", 325, 258, 300, 25,
			"PAUSE_GRAPHICSSETTINGS_BACKGROUND", 40, 100, 250, 170, "PAUSE_GRAPHICSSETTINGS_TITLE", 50, 105, 230, 30,
			"PAUSE_CONTROLS_BACKGROUND", 0, 300, 950, 200, "PAUSE_CONTROLS_TITLE", 375, 305, 200, 30,
			"POPUP", 325, 150, 300, 150, "POPUP_TEXT", 335, 165, 280, 50, "POPUP_YES", 345, 235, 120, 45, "POPUP_NO", 485, 235, 120, 45);
		// The three graphics levels stack 40 pixels apart: GOOD at y 140, GREAT at 180, FANTASTIC
		// at 220. Each level's text and selector share one rectangle.
		string[] levels = { "GOOD", "GREAT", "FANTASTIC" };
		for (int i = 0; i < levels.Length; i++)
			Layout("PAUSE_GRAPHICSSETTINGS_" + levels[i] + "_TEXT", 65, 140 + i * 40, 200, 35, "PAUSE_GRAPHICSSETTINGS_" + levels[i] + "_SELECTOR", 65, 140 + i * 40, 200, 35);
		// There are six hint labels, 155 pixels apart from x 10 (10, 165, … 785), each 150 wide.
		// They match the six hint textures the pause screen receives below.
		for (int i = 0; i < 6; i++)
			Layout("HintControlsLabels" + i, 10 + i * 155, 455, 150, 30);
		var buttons = Add<ButtonManager>("ButtonManager", "ButtonManager");
		// GetComponentInChildren searches the Managers object and its children. The PlayerHints
		// below receive this manager.
		var manager = GameObject.FindWithTag("Managers").GetComponentInChildren<CombatantManager>();

		// The HUD: its icons are laid out by the layer on its camera (layer 0, as the floaters').
		Transform hud = Object("HUD", "HUD").transform;
		// The Camera and the HUDIconLayer sit on the same child of HUD. The layer is handed to the
		// pause screen further down.
		var layer = Object("HUDCamera", null, hud).AddComponent<Camera>().gameObject.AddComponent<HUDIconLayer>();
		var bars = Object("HealthBars", null, hud).AddComponent<HealthBars>();
		(bars.leftPortrait, bars.leftBar, bars.leftName) = (HudIcon("HB_LeftPortrait", bars.transform), HudIcon("HB_LeftBar", bars.transform, Texture("healthBar", 300, 20)), HudIcon("HB_LeftName", bars.transform));
		(bars.rightPortrait, bars.rightBar, bars.rightName) = (HudIcon("HB_RightPortrait", bars.transform), HudIcon("HB_RightBar", bars.transform, Texture("healthBar", 300, 20)), HudIcon("HB_RightName", bars.transform));
		// The left name is anchored left and the right name right. That keeps the right name
		// against its rectangle's right edge at x 870, next to the right portrait at x 880.
		bars.leftNameStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 20, TextAnchor.MiddleLeft, Color.white);
		bars.rightNameStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 20, TextAnchor.MiddleRight, Color.white);
		var dots = Object("RoundWinIcons", null, hud).AddComponent<RoundWinIcons>();
		// All four round dots start from this one empty texture. The filled texture is kept on
		// RoundWinIcons, not on any icon.
		Texture2D emptyDot = Texture("roundDotEmpty", 16, 16);
		(dots.leftDot1, dots.leftDot2, dots.rightDot1, dots.rightDot2) = (HudIcon("RW_Left1", dots.transform, emptyDot), HudIcon("RW_Left2", dots.transform, emptyDot),
			HudIcon("RW_Right1", dots.transform, emptyDot), HudIcon("RW_Right2", dots.transform, emptyDot));
		dots.filledDot = Texture("roundDotFilled", 16, 16);
		var score = Object("ScoreHud", null, hud).AddComponent<ScoreHud>();
		(score.scoreTitle, score.scoreIcon) = (HudIcon("SCORE_TITLE", score.transform), HudIcon("SCORE_VALUE", score.transform));
		score.titleStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 16, Color.white);
		score.scoreStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 28, Color.white);
		var hints = Object("PlayerHints", null, hud).AddComponent<PlayerHints>();
		hints.combatantManager = manager;
		hints.tipStyleAsset = Style("playerHint", 32);
		(hints.shadowColor, hints.horizontalColor, hints.verticalColor) = (Color.black, new Color(1, 0.8f, 0.2f), new Color(0.3f, 0.7f, 1));

		// The audio, fullscreen and settings buttons (the settings key is Escape); the mouse alone selects them, as the
		// arrow keys walk.
		GameObject av = Object("AVButtons", null, hud);
		// Each AV button's object and rectangle take the element name. Keyboard selection is off
		// and the key array is empty, so no key presses it until keys are set again.
		HUDIconButton Button(string element) {
			var b = Object(element, null, av.transform).AddComponent<HUDIconButton>();
			b.rectangleSettings.element2DName = element;
			b.allowKeyboardSelect = false;
			b.keys = new KeyCode[0];
			return b;
		}
		var avButtons = av.AddComponent<AVButtons>();
		(avButtons.fullscreenButton, avButtons.audioButton, avButtons.settingsButton) = (Button("AV_FULLSCREEN"), Button("AV_AUDIO"), Button("AV_SETTINGS"));
		// This replaces the empty key array given in Button, so only the settings button answers a
		// key.
		avButtons.settingsButton.keys = new[] { KeyCode.Escape };
		(avButtons.fullscreen_on_normal, avButtons.fullscreen_on_hover) = (Texture("fullscreenOn"), Texture("fullscreenOnHover"));
		(avButtons.fullscreen_off_normal, avButtons.fullscreen_off_hover) = (Texture("fullscreenOff"), Texture("fullscreenOffHover"));
		(avButtons.audio_on_normal, avButtons.audio_on_hover) = (Texture("audioOn"), Texture("audioOnHover"));
		(avButtons.audio_off_normal, avButtons.audio_off_hover) = (Texture("audioOff"), Texture("audioOffHover"));
		(avButtons.settings_normal, avButtons.settings_hover) = (Texture("settings"), Texture("settingsHover"));

		// The pause screen (enabled means paused) and its yes/no popup.
		var pause = Add<PauseScreen>("PauseScreen", "PauseScreen");
		// Per the comment above, enabled means paused, so the fight starts unpaused.
		pause.enabled = false;
		(pause.buttonManager, pause.hudLayer) = (buttons, layer);
		pause.popup = Add<Popup>("Popup");
		pause.popup.background = Texture("popupBackground", 300, 150);
		pause.popup.textStyle = Style("popupText", 20);
		// One Style call feeds both assignments, so the popup and the pause screen share one style
		// object.
		pause.popup.buttonStyle = pause.buttonStyle = Style("button", 20);
		pause.titleStyle = Style("pauseTitle", 40);
		pause.titleShadowStyle = Style("pauseTitleShadow", 40);
		pause.hintControlsTitleStyleAsset = Style("hintControlsTitle", 20);
		pause.hintControlsLabelsStyleAsset = Style("hintControlsLabels", 14);
		pause.graphicsSettingsTitleStyle = Style("graphicsSettingsTitle", 20);
		pause.graphicsSettingsText = Style("graphicsSettingsText", 18);
		pause.descriptionStyle = Style("pauseDescription", 14);
		pause.graphicsButtonStyle = Style("graphicsButton", 18);
		(pause.hintControls1, pause.hintControls2, pause.hintControls3) = (Texture("hintMove"), Texture("hintHorizontalAttack"), Texture("hintVerticalAttack"));
		(pause.hintControls4, pause.hintControls5, pause.hintControls6) = (Texture("hintBlock"), Texture("hintPowerAttack"), Texture("hintPause"));
		pause.controlsBackground = Texture("controlsBackground", 950, 200);
		pause.graphicsSettingsBackground = Texture("graphicsSettingsBackground", 250, 170);
		pause.graphicsSettingsSelector = Texture("graphicsSettingsSelector", 200, 35);

		// The image effects each quality level allows, on the main camera.
		GameObject mainCamera = GameObject.FindWithTag("MainCamera");
		// Bloom and sun shafts are added fresh here. allEffects lists the effects that
		// supportedEffects enables per level.
		var effects = mainCamera.AddComponent<QualityDependentImageEffects>();
		MonoBehaviour bloom = mainCamera.AddComponent<BloomAndLensFlares>(), shafts = mainCamera.AddComponent<SunShafts>();
		effects.allEffects = new[] { bloom, shafts };
		// Good gets an empty params array, Great gets bloom only, and Fantastic gets bloom and sun
		// shafts.
		effects.supportedEffects = new[] { Effects(GameSettings.Quality.Good), Effects(GameSettings.Quality.Great, bloom), Effects(GameSettings.Quality.Fantastic, bloom, shafts) };

		// Sound: the music and the ambience, the swooshes by name, and the impacts with a shake of the fight camera.
		var music = Add<PlayMusic>("Music");
		music.mode = PlayMusic.Mode.CROSSFADE;
		music.asset = Sound("fightMusic");
		// The MUSIC channel is set on the asset Sound returned, which is the one PlayMusic holds.
		music.asset.channelId = Channel.Identifier.MUSIC;
		var ambient = Add<PlayAmbient>("Ambient");
		// The looping AudioSource is added before the AudioPlayer on the same object.
		ambient.gameObject.AddComponent<AudioSource>().loop = true;
		ambient.audioPlayer = ambient.gameObject.AddComponent<AudioPlayer>();
		ambient.audioAsset = Sound("ambientWind");
		// The identifiers "swoosh" and "swooshHeavy" are the clipNames that Fighter.Build gives
		// each fighter's CharacterSounds. Renaming one side breaks the match.
		Add<ManagedAudio>("ManagedAudio", "ManagedAudio").audioAssets = new List<AudioAssetLink> {
			new AudioAssetLink { identifier = "swoosh", asset = Sound("swoosh") }, new AudioAssetLink { identifier = "swooshHeavy", asset = Sound("swooshHeavy") } };
		var impacts = Add<CombatImpacts>("CombatImpacts");
		CameraControl control = GameObject.FindWithTag("CameraControl").GetComponent<CameraControl>();
		// One CameraShaker instance becomes both the camera control's default additive script and
		// the shaker CombatImpacts uses.
		control.defaultAdditiveScript = impacts.camShaker = control.gameObject.AddComponent<CameraShaker>();
		// Block and hit sounds are registered only for WeaponType.Sword.
		impacts.blockImpactSets.impactSets.Add(new WeaponImpactSet { weaponType = WeaponType.Sword, impactSounds = new List<AudioAsset> { Sound("impactBlock") } });
		impacts.hitImpactSets.impactSets.Add(new WeaponImpactSet { weaponType = WeaponType.Sword, impactSounds = new List<AudioAsset> { Sound("impactHit") } });
		impacts.evadeSounds.Add(Sound("evade"));
		impacts.blockEffectPrefab = ImpactEffect("BlockSparks");
		impacts.parryEffectPrefab = ImpactEffect("ParrySparks");
	}

	/// <summary>
	/// The icon's object and rectangle both take the element name. A null texture, the default,
	/// leaves a text-only icon such as a name or score.
	/// </summary>
	static HUDIcon HudIcon(string element, Transform parent, Texture2D texture = null) {
		var icon = Object(element, null, parent).AddComponent<HUDIcon>();
		icon.rectangleSettings.element2DName = element;
		icon._texture = texture;
		return icon;
	}

	/// <summary>
	/// With params, passing no effects gives an empty array, which is how Good lists none.
	/// </summary>
	static QualityDependentImageEffects.SupportedEffects Effects(GameSettings.Quality quality, params MonoBehaviour[] effects) {
		return new QualityDependentImageEffects.SupportedEffects { quality = quality, supportedEffects = effects };
	}

	/// <summary>
	/// The effect object removes itself 0.5 seconds after it appears. The value returned is what
	/// EngineHost.MakePrefab gives back, not the object built here.
	/// </summary>
	static GameObject ImpactEffect(string name) {
		GameObject effect = Object(name);
		effect.AddComponent<DestroyAfterTime>().destroyAfterSeconds = 0.5f;
		return EngineHost.MakePrefab(effect);
	}
}
