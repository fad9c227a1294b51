// The fight scene's tutorial part, added to what Fight() and FightHud() built: TutorialMode and the Notifications box
// under the object tagged "HUD", with the Element2D layout both draw at (NOTIFICATIONS_*).
using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// Needs the object tagged "HUD" and a HUDIconLayer under it, so it runs after FightHud, as
	/// Register orders the fight builders.
	/// </summary>
	static partial void FightTutorial() {
		// Title, message and command start 15 px inside the 450x120 background at (250, 60) and
		// are 420 wide, ending 15 px short of its right edge.
		Layout("NOTIFICATIONS_BACKGROUND", 250, 60, 450, 120, "NOTIFICATIONS_TITLE", 265, 68, 420, 30,
			"NOTIFICATIONS_MESSAGE", 265, 100, 420, 50, "NOTIFICATIONS_COMMAND", 265, 150, 420, 24);
		Transform hud = GameObject.FindWithTag("HUD").transform;
		var notifications = Object("Notifications", null, hud).AddComponent<Notifications>();
		Transform n = notifications.transform;
		notifications.background = HudIcon("NOTIFICATIONS_BACKGROUND", n, Texture("notificationBox", 450, 120));
		(notifications.title, notifications.message, notifications.command) = (HudIcon("NOTIFICATIONS_TITLE", n), HudIcon("NOTIFICATIONS_MESSAGE", n), HudIcon("NOTIFICATIONS_COMMAND", n));
		notifications.titleStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 24, Color.white);
		notifications.messageStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 18, Color.white);
		notifications.commandStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 16, Color.white);

		var tutorial = Object("TutorialMode", null, hud).AddComponent<TutorialMode>();
		tutorial.music = (PlayMusic)UnityEngine.Object.FindObjectOfType(typeof(PlayMusic));
		// This is the GameObject holding the HUDIconLayer found under the HUD, not the HUD object
		// itself.
		tutorial.hudCamera = hud.GetComponentInChildren<HUDIconLayer>().gameObject;
		tutorial.titleStyle = Style("notificationTitle", 24);
		tutorial.messageStyle = Style("notificationMessage", 18);
		tutorial.backgroundBox = Texture("notificationBox", 450, 120);
	}
}
