/*
 * Draws a localized logo, a release-date label and a start button, then fades out to character
 * selection on a click or on releasing Space or one of two joystick buttons. Start keeps the
 * component disabled, which halts OnGUI and Update, until parameters and the translator are ready
 * and the logo has loaded. It then enables the component, copies the button style, registers the
 * button and fades in. fadingOut stops a second fade-and-load once one has begun.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Simple main menu script
/// Draws logo and start button
/// </summary>
public class MainMenuScreen : MonoBehaviour {

	private const string TRACKING_NAME = "ButtonsMainMenu";

	public Texture2D background;
	public Texture2D iconMaxMin;
	public Texture2D iconSound;

	public Texture2D logo;
	private Texture2D logoLocalized;

	private bool fadingOut;

	private string nextSceneName = "CharacterSelectionScreen";

	Translator translator;
	SharedGUI sharedGUI;
	GUIStyle buttonStyleCopy;
	public ButtonManager buttonManager;

	public GUIStyleAsset releaseDateStyle;

	IEnumerator Start () {
		FaderOnGUI.Maxxed();
		// Disabled so OnGUI cannot run before translator, sharedGUI and the button style exist.
		enabled = false;


		yield return ParameterGetter.WaitForParameters();

		sharedGUI = Hierarchy.GetComponentWithTag<SharedGUI> ();


		translator = Localization.GetTranslator();
		yield return Localization.WaitForTranslator();

		// The logo path depends on the current language code. On any download error, the built-in
		// logo is used instead.
		string logoLocalizedUri = Paths.ToPlatformURI("external/img/localized/" + Localization.language + ".logo.png");

		WWW w = new WWW(logoLocalizedUri);
		yield return w;
		if ( string.IsNullOrEmpty ( w.error ) ) {
			Debug.Log ( "no error!" );
			logoLocalized = w.texture;
		}
		else {
			logoLocalized = logo;
		}

		Playtomic.Initialize(0L, "YOUR_PLAYTOMIC_GUID", "YOUR_PLAYTOMIC_API_KEY");
		Playtomic.Log.View();

		enabled = true;

		buttonStyleCopy = new GUIStyle ( sharedGUI.buttonStyle.guiStyle );
		buttonManager.SubscribeButton("ButtonPlay", SoundType.Normal, null, null, 0, true);

		FaderOnGUI.FadeIn(1f);
	}

	void OnGUI() {
		if ( logoLocalized != null ) {
			GUI.DrawTexture(Master2D.Rectangle("Logo"), logoLocalized);
		}

		GUI.Label( Master2D.Rectangle("ReleaseDate"), translator.Translate("filmReleaseDate"), releaseDateStyle.guiStyle );

		DrawButtons();
	}

	void Update() {
		// Keys act on release. fadingOut is set at the start of DoFadeOut, before its first yield,
		// so it already blocks the next frame.
		if ( !fadingOut && ( Input.GetKeyUp(KeyCode.Joystick1Button9) || 
			 Input.GetKeyUp(KeyCode.Joystick1Button0) || 
			 Input.GetKeyUp(KeyCode.Space) ) ) {
			FadeOutAndLoad();
		}
	}

	void DrawButtons () {
		GUI.enabled = !fadingOut;
		if ( buttonManager.HandleButton ( "ButtonPlay" , translator.Translate("startGame").ToUpper(), buttonStyleCopy ) ) {

			Playtomic.Log.Play();
			Playtomic.Log.CustomMetric("ButtonPlay", TRACKING_NAME);
			Playtomic.Log.ForceSend();
			FadeOutAndLoad();
		}
	}

	void FadeOutAndLoad() {
		StartCoroutine("DoFadeOut");
	}

	IEnumerator DoFadeOut() {
		fadingOut = true;
		// The button is unsubscribed before the fade begins, so it no longer responds while the
		// screen fades.
		buttonManager.UnsubscribeButton ( "ButtonPlay" );

		Fader.Clear();
		Fader.FadeOut(1f);

		FaderOnGUI.Clear();
		yield return FaderOnGUI.FadeOut(1f);

		Application.LoadLevel(nextSceneName);
	}
}
