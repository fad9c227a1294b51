// The character selection scene.
using System.Linq;
using UnityEngine;

public static partial class Scenes {
	// The company, as the grid fills row by row (5 columns, 3 rows).
	static readonly string[] dwarves = { Dwarves.Thorin, Dwarves.Balin, Dwarves.Dwalin, Dwarves.Fili, Dwarves.Kili, Dwarves.Oin,
		Dwarves.Gloin, Dwarves.Dori, Dwarves.Nori, Dwarves.Ori, Dwarves.Bifur, Dwarves.Bofur, Dwarves.Bombur };

	/// <summary>
	/// Builds the character selection scene. The camera and HUDIconLayer go on before Layout and
	/// SharedGUI. CharSelectionScreen then gets all its textures and styles.
	/// </summary>
	static void CharacterSelection() {
		Camera();
		GameObject.FindWithTag("MainCamera").AddComponent<HUDIconLayer>();
		// Each element name is followed by x, y, width and height. Portrait sits 10 pixels inside
		// PortraitBorder on each side. ButtonPlay and its placeholder text share the row at y 430.
		Layout("TopBarSpan", 0, 0, 950, 50, "TopBarTab1", 20, 7, 180, 36, "TopBarTab2", 210, 7, 180, 36, "TopBarRight", 420, 7, 510, 36,
			"CharSelectionGrid", 40, 75, 505, 330, "PortraitBorder", 590, 65, 320, 250, "Portrait", 600, 75, 300, 230,
			"SelectedName", 590, 320, 320, 30, "SelectedBio", 590, 355, 320, 60,
			"ButtonPlay", 620, 430, 260, 50, "ButtonPlayPlaceholderText", 590, 430, 320, 50);
		// The grid holds 5 × 3 = 15 cells for the 13 names in dwarves, so two cells stay empty.
		var grid = GameObject.Find("CharSelectionGrid").GetComponent<Element2D>().tableSettings;
		grid.columns = 5;
		grid.rows = 3;
		Add<Master2D>("Master2D");
		SharedGUI();
		var spinner = Add<HUDIcon>("SpinnyThingy", "SpinnyThingy");
		// The spinner is drawn in the Portrait element's rectangle.
		spinner.rectangleSettings.element2DName = "Portrait";
		spinner._texture = Texture("spinnyThing");

		var screen = Add<CharSelectionScreen>("CharSelectionScreen");
		screen.buttonManager = Add<ButtonManager>("ButtonManager", "ButtonManager");
		// characterNames, icons and portraits are all built from dwarves in the same order. Index
		// i in each list is the same dwarf, so reordering the array changes all three together.
		screen.characterNames = dwarves;
		// Each icon texture is named "icon_" plus the lowercased name, at the 81 × 82 size that
		// iconHover and iconLocked share.
		screen.icons = dwarves.Select(d => Texture("icon_" + d.ToLower(), 81, 82)).ToList();
		screen.portraits = FighterPortraits().ToList();
		screen.selected = Texture("selected", 101, 101);
		screen.background = Texture("background", 950, 500);
		screen.topbarSpan = Texture("topbarSpan", 950, 50);
		screen.portraitBorder = Texture("portraitBorder", 320, 250);
		screen.iconHover = Texture("iconHover", 81, 82);
		screen.iconLocked = Texture("iconLocked", 81, 82);
		screen.blackOverlay = Texture("blackOverlay", 71, 21);
		screen.topiconSound = Texture("iconSound");
		screen.topiconSettings = Texture("iconSettings");
		screen.topiconMaxMin = Texture("iconMaxMin");
		screen.dark = Texture("dark");
		screen.spinnyThing = Texture("spinnyThing");
		screen.titleStyleAsset = Style("title", 24);
		screen.titleOffStyleAsset = Style("titleOff", 24);
		screen.fighterNameStyleAsset = Style("fighterName", 12);
		screen.selectedCharStyleAsset = Style("selectedChar", 12);
		screen.buttonStyleAsset = Style("button", 20);
		screen.selectedNameStyleAsset = Style("selectedName", 24);
		screen.selectedNameUnlockStyleAsset = Style("selectedNameUnlock", 16);
		screen.selectedBioStyleAsset = Style("selectedBio", 14);
		screen.opponentsStyleAsset = Style("opponents", 18);
		screen.tabButtonThingSelected = Style("tabSelected", 18);
		screen.tabButtonThingNotSelected = Style("tabNotSelected", 18);
	}
}
