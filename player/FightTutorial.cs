// The fight scene's tutorial part, added to what Fight() and FightHud() built: TutorialMode and the Notifications box
// under the object tagged "HUD", with the Element2D layout both draw at (NOTIFICATIONS_*).
using UnityEngine;

public static partial class Scenes {
	static partial void FightTutorial() {
		Layout("NOTIFICATIONS_BACKGROUND", 250, 60, 450, 120, "NOTIFICATIONS_TITLE", 265, 68, 420, 30,
			"NOTIFICATIONS_MESSAGE", 265, 100, 420, 50, "NOTIFICATIONS_COMMAND", 265, 150, 420, 24);
		if (GameObject.FindWithTag("HUD") == null) TemporaryHud();
		Transform hud = GameObject.FindWithTag("HUD").transform;
		HUDIconLayer layer = hud.GetComponentInChildren<HUDIconLayer>();
		var notifications = Object("Notifications", null, hud).AddComponent<Notifications>();
		HUDIcon Icon(string element, Texture2D texture) {
			var icon = Object(element, null, notifications.transform).AddComponent<HUDIcon>();
			icon.rectangleSettings.element2DName = element;
			icon.layerID = layer.layerID;
			icon._texture = texture;
			return icon;
		}
		notifications.background = Icon("NOTIFICATIONS_BACKGROUND", Texture("notificationBox", 450, 120));
		notifications.title = Icon("NOTIFICATIONS_TITLE", null);
		notifications.message = Icon("NOTIFICATIONS_MESSAGE", null);
		notifications.command = Icon("NOTIFICATIONS_COMMAND", null);
		notifications.titleStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 24, Color.white);
		notifications.messageStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 18, Color.white);
		notifications.commandStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 16, Color.white);

		var tutorial = Object("TutorialMode", null, hud).AddComponent<TutorialMode>();
		tutorial.music = (PlayMusic)UnityEngine.Object.FindObjectOfType(typeof(PlayMusic));
		tutorial.hudCamera = layer.gameObject;
		tutorial.titleStyle = Style("notificationTitle", 24);
		tutorial.messageStyle = Style("notificationMessage", 18);
		tutorial.backgroundBox = Texture("notificationBox", 450, 120);
	}

	// TEMPORARY until player/FightHud.cs lands: the HUD object, its camera layer, the health bars and the music.
	static void TemporaryHud() {
		var hud = Object("HUD", "HUD");
		var cam = Object("HUDCamera", null, hud.transform);
		cam.AddComponent<Camera>();
		cam.AddComponent<HUDIconLayer>().layerID = 1;
		Layout("HB_LeftPortrait", 10, 10, 60, 60, "HB_LeftBar", 80, 10, 300, 20, "HB_LeftName", 80, 35, 300, 25,
			"HB_RightPortrait", 880, 10, 60, 60, "HB_RightBar", 570, 10, 300, 20, "HB_RightName", 570, 35, 300, 25);
		var bars = Object("HealthBars", null, hud.transform).AddComponent<HealthBars>();
		HUDIcon I(string e, Texture2D t) {
			var i = Object(e, null, bars.transform).AddComponent<HUDIcon>();
			i.rectangleSettings.element2DName = e;
			i.layerID = 1;
			i._texture = t;
			return i;
		}
		bars.leftPortrait = I("HB_LeftPortrait", null); bars.leftBar = I("HB_LeftBar", Texture("bar")); bars.leftName = I("HB_LeftName", null);
		bars.rightPortrait = I("HB_RightPortrait", null); bars.rightBar = I("HB_RightBar", Texture("bar")); bars.rightName = I("HB_RightName", null);
		bars.leftNameStyle = bars.rightNameStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 20, Color.white);
		var music = Add<PlayMusic>("Music");
		music.asset = Sound("fightMusic");
		music.mode = PlayMusic.Mode.CROSSFADE;
	}
}
