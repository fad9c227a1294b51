// The loading scene, the fight scene (named as LoadingScreen.cs loads it) and the result screen.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	const string FightSceneName = "HobbitGameScene";

	static void Loading() {
		Camera();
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
		return System.Array.ConvertAll(dwarves, d => Texture("portrait_" + d.ToLower(), 300, 230));
	}

	static void Fight() {
	}

	static void Result() {
		Camera();
		Layout("RESULTSCREEN_SCORE_TITLE", 375, 15, 200, 30, "RESULTSCREEN_SCORE", 375, 45, 200, 40,
			"RESULTSCREEN_MENU", 200, 420, 200, 50, "RESULTSCREEN_REMATCH", 550, 420, 200, 50);
		foreach (var side in new[] { ("PLAYER", 50), ("ENEMY", 500) }) {
			int x = side.Item2;
			Layout(side.Item1 + "_BACKGROUND", x, 100, 400, 300, side.Item1 + "_NAME", x + 20, 110, 360, 30, side.Item1 + "_PORTRAIT", x + 20, 150, 120, 120);
			string[] stats = { "_ATTACKS", "_MISSES", "_BLOCKS", "_HITS" };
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
		screen.statTextHightlightStyle.guiStyle.normal.background = screen.statTextHightlightStyle.cachedStyle.normal.background = Texture("statHighlight");
		screen.statValueStyle = Style("statValue");
		screen.playerInfoBackground = Texture("playerInfoBackground", 400, 300);
		screen.portraits = FighterPortraits();
	}
}
