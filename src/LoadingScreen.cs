/*
 * Shows both fighters' names and portraits plus control hints. It offers four difficulty buttons
 * while the two character bundles and the game scene load in the background. The state starts at
 * Menu, and a button sets the difficulty and tutorial flags and moves to Loading. Update then
 * waits for loaded, switches to Fading, fades both cameras and loads the scene. The defaults
 * "Kili" and "Dwalin" are used when no character was selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Displays the two characters and the control hints,
/// lets the player pick a difficulty while the game scene loads.
/// </summary>
public class LoadingScreen : MonoBehaviour {


	private const string TRACKING_NAME = "ButtonsLoading";

	/// <summary>
	/// Menu shows the buttons, while Loading and Fading show the progress bar; the field's default
	/// value is Menu.
	/// </summary>
	enum State {
		Menu,
		Loading,
		Fading
	}

	public ButtonManager buttonManager;

	public Texture2D background;
	public Texture2D difficultyStripe;
	public Texture2D difficultySelector;
	public Texture2D iconMaxMin;
	public Texture2D iconSound;
	public Texture2D tutorialCheckboxOff;
	public Texture2D tutorialCheckboxOn;
	public Texture2D hintControls;

	public Texture2D portraitVsBorder;
	public Texture2D innerBar;
	public Texture2D outerBar;


	public List<Texture2D> portraits;


	public static bool tutorial {
		get;
		set;
	}

	/// <summary>
	/// Kept between 0 and 1 by the averaging in BeginDwarfLoad; it drives both the bar width and
	/// its texture crop.
	/// </summary>
	private float progress;
	private bool loaded;

	private string nextSceneName = "HobbitGameScene";

	public Texture2D hint1tex;
	public Texture2D hint2tex;
	public Texture2D hint3tex;
	public Texture2D hint4tex;
	public Texture2D hint5tex;
	public Texture2D hint6tex;

	public GUIStyleAsset nameStyleAsset;
	public GUIStyleAsset nameDarkerStyleAsset;
	public GUIStyleAsset tutorialStyleAsset;
	public GUIStyleAsset selectYourTrainingStyleAsset;
	public GUIStyleAsset difficultyStyleAsset;
	public GUIStyleAsset hintControlsLabelsStyleAsset;


	Translator translator;
	State state;
	/// <summary>
	/// Keyed by the text after the first underscore of each portrait's texture name and looked up
	/// with lowercase character names.
	/// </summary>
	Dictionary<string,Texture2D> portraitDict = new Dictionary<string, Texture2D>();
	GUIStyle difficultyStyle;

	void Awake() {

		difficultyStyle = new GUIStyle ( difficultyStyleAsset.guiStyle );

		// Registers the four identifiers that DrawButtons later passes to HandleButton.
		buttonManager.SubscribeButton("DifficultySelectorTutorial", SoundType.Normal, null, null, 0, true);
		buttonManager.SubscribeButton("DifficultySelectorEasy", SoundType.Normal, null, null, 0, true);
		buttonManager.SubscribeButton("DifficultySelectorMedium", SoundType.Normal, null, null, 0, true);
		buttonManager.SubscribeButton("DifficultySelectorHard", SoundType.Normal, null, null, 0, true);
	}
	
	void Start() {

		tutorial = true;

		translator = Localization.GetTranslator();

		foreach (Texture2D portrait in portraits) {
			// For example, a texture named "Portrait_kili" is stored under "kili". A name without
			// an underscore throws here, and two portraits with the same segment throw on Add.
			string identifier = portrait.name.Split('_')[1];
			portraitDict.Add(identifier,portrait);
		}

		StartCoroutine(BeginDwarfLoad());
	}

	IEnumerator BeginDwarfLoad() {

		// These default names keep their capital letters for the bundle lookup ("Char_Kili"),
		// while DrawStaticUI lowercases them for translation and portraits.
		string dwarf1 = string.IsNullOrEmpty(CharSelectionScreen.playerName) ? "Kili" : CharSelectionScreen.playerName;
		string dwarf2 = string.IsNullOrEmpty(CharSelectionScreen.cpuName) ? "Dwalin" : CharSelectionScreen.cpuName;

		var combatantProvider = Hierarchy.GetComponentWithTag<CharacterProvider> ( "CombatantManager" );

		DwarfHandle h1 = new DwarfHandle();
		combatantProvider.GetDwarf(dwarf1, out h1);

		DwarfHandle h2 = new DwarfHandle();
		combatantProvider.GetDwarf(dwarf2, out h2);

		// Loops until both handles are finished and the scene can be loaded. For example,
		// progresses of 1.0, 0.5 and 0.3 give 1.8 / 3 = 0.6 on the bar. While a handle stays
		// unfinished, loaded stays false.
		while ( !h1.finished || !h2.finished || !Application.CanStreamedLevelBeLoaded(nextSceneName) ) {

			float progressSum = h1.progress + h2.progress + Application.GetStreamProgressForLevel(nextSceneName) ;
			progress = progressSum / 3.0f;
			yield return new WaitForSeconds ( 0.1f );
		}

		progress = 1f;
		loaded = true;
	}

	void OnGUI() {
		DrawStaticUI();
		// The static UI is drawn in every state. Buttons appear only in Menu, so after a choice
		// the next frame already shows the bar.
		switch ( state ) {
		case State.Menu:
			DrawButtons();
			break;
		default:
			DrawLoadingBar();
			break;
		}
	}

	void Update() {
		// A difficulty may be chosen before or after loading ends. FadeOutAndLoad switches the
		// state to Fading, so this fires once.
		if ( state == State.Loading && loaded ) {
			FadeOutAndLoad();
		}
	}

	void DrawLoadingBar () {
		Rect full = Master2D.Rectangle ( "LoadingInner" );
		// For example, an inner rectangle 400 wide at progress 0.6 becomes 240 wide. The UV width
		// equals progress, so the texture is cropped rather than squashed, and the clamp keeps at
		// least 1 pixel visible at 0.
		float width = Mathf.Clamp ( full.width * progress , 1.0f , full.width );
		full.width = width;

		GUI.DrawTexture ( Master2D.Rectangle("LoadingOuter") , outerBar );

		Rect uv = new Rect ( 0.0f , 0.0f , progress , 1.0f );
		GUI.DrawTextureWithTexCoords ( 
			full, 
			innerBar,
			uv,
			true);

		GUI.Label ( Master2D.Rectangle ( "LoadingLabel" ) , translator.Translate ( "loading" ) , selectYourTrainingStyleAsset.guiStyle );

	}

	void DrawStaticUI() {


		// The fallbacks are lowercase here, and a name with no matching portrait throws
		// KeyNotFoundException at the lookup below.
		string name1 = string.IsNullOrEmpty(CharSelectionScreen.playerName) ? "kili" : CharSelectionScreen.playerName;
		string name2 = string.IsNullOrEmpty(CharSelectionScreen.cpuName) ? "dwalin" : CharSelectionScreen.cpuName;

		string textName1 = translator.Translate(name1.ToLower());
		string textName2 = translator.Translate(name2.ToLower());

		// The darker style is drawn first and the normal style on top at the same rectangle.
		GUI.Label(Master2D.Rectangle("NameLeft"), textName1, nameDarkerStyleAsset.guiStyle);
		GUI.Label(Master2D.Rectangle("NameRight"), textName2, nameDarkerStyleAsset.guiStyle);


		GUI.Label(Master2D.Rectangle("NameLeft"), textName1, nameStyleAsset.guiStyle);
		GUI.Label(Master2D.Rectangle("NameRight"), textName2, nameStyleAsset.guiStyle);

		Texture2D portrait1 = portraitDict[name1.ToLower()];
		GUI.DrawTexture(Master2D.Rectangle("PortraitLeft"), portrait1);
		
		Texture2D portrait2 = portraitDict[name2.ToLower()];
		GUI.DrawTexture(Master2D.Rectangle("PortraitRight"), portrait2);

		GUI.DrawTexture(Master2D.Rectangle("PortraitVsBorders"), portraitVsBorder);

		// Each hint icon is shifted up by this gap plus half its height. For example, a
		// 64-pixel-tall icon gets -50 - 32 = -82, which DrawCenteredTexture halves to 41 pixels
		// above the label's center.
		float verticalOffset = 50f;
		
		GUI.Label( Master2D.Rectangle("HintControlsLabels0"), translator.Translate("moveAndSidestep"), hintControlsLabelsStyleAsset.guiStyle);
		DrawCenteredTexture( Master2D.Rectangle("HintControlsLabels0"), hint1tex, new Vector2(0f, (-verticalOffset - (hint1tex.height * 0.5f))));

		GUI.Label( Master2D.Rectangle("HintControlsLabels1"), translator.Translate("horizontalAttack"), hintControlsLabelsStyleAsset.guiStyle);
		DrawCenteredTexture( Master2D.Rectangle("HintControlsLabels1"), hint2tex, new Vector2(0f, (-verticalOffset - (hint2tex.height * 0.5f))));

		GUI.Label( Master2D.Rectangle("HintControlsLabels2"), translator.Translate("verticalAttack"), hintControlsLabelsStyleAsset.guiStyle);
		DrawCenteredTexture( Master2D.Rectangle("HintControlsLabels2"), hint3tex, new Vector2(0f, (-verticalOffset - (hint3tex.height * 0.5f))));

		GUI.Label( Master2D.Rectangle("HintControlsLabels3"), translator.Translate("block"), hintControlsLabelsStyleAsset.guiStyle);
		DrawCenteredTexture( Master2D.Rectangle("HintControlsLabels3"), hint4tex, new Vector2(0f, (-verticalOffset - (hint4tex.height * 0.5f))));

		GUI.Label( Master2D.Rectangle("HintControlsLabels4"), translator.Translate("powerAttack"), hintControlsLabelsStyleAsset.guiStyle);
		DrawCenteredTexture( Master2D.Rectangle("HintControlsLabels4"), hint5tex, new Vector2(0f, (-verticalOffset - (hint5tex.height * 0.5f))));

		GUI.Label( Master2D.Rectangle("HintControlsLabels5"), translator.Translate("pause"), hintControlsLabelsStyleAsset.guiStyle);
		DrawCenteredTexture( Master2D.Rectangle("HintControlsLabels5"), hint6tex, new Vector2(0f, (-verticalOffset - (hint6tex.height * 0.5f))));

	}

	/// <summary>
	/// Halves the texture's size, centers it on rect, then adds the offset, also halved.
	/// </summary>
	void DrawCenteredTexture( Rect rect , Texture2D texture , Vector2 offset ) {
		float scale = 0.5f;
		Rect textureRect = rect;
		textureRect.width = texture.width * scale;
		textureRect.height = texture.height * scale;
		textureRect.center = rect.center;
		textureRect.x += (offset.x * scale);
		textureRect.y += (offset.y * scale);
		GUI.DrawTexture(textureRect, texture);
	}

	void DrawButtons() {
		GUI.enabled = state != State.Fading;

		// text
		GUI.Label(Master2D.Rectangle("SelectYourTraining"), translator.Translate("selectYourTraining"), selectYourTrainingStyleAsset.guiStyle);

		// stripe with buttons
		GUI.DrawTexture(Master2D.Rectangle("DifficultyStripe"), difficultyStripe);

		// Each button sets the difficulty mode, sets the tutorial flag and switches to Loading
		// before logging a metric. The tutorial choice uses Easy mode with the tutorial enabled.
		if ( HandleButton("DifficultySelectorTutorial", translator.Translate("startWithTutorial") , difficultyStyle ) ) {

			DifficultyGUI.mainMode = DifficultyGUI.Mode.Easy;
			TutorialMode.tutorialEnabled = true;
			state = State.Loading;

			Playtomic.Log.CustomMetric("DifficultySelectorTutorial", TRACKING_NAME);
		}

		if ( HandleButton("DifficultySelectorEasy", translator.Translate("easyGame"), difficultyStyle ) ) {
			DifficultyGUI.mainMode = DifficultyGUI.Mode.Easy;
			TutorialMode.tutorialEnabled = false;
			state = State.Loading;

			Playtomic.Log.CustomMetric("DifficultySelectorEasy", TRACKING_NAME);
		}

		if ( HandleButton("DifficultySelectorMedium", translator.Translate("normalGame"), difficultyStyle ) ) {
			DifficultyGUI.mainMode = DifficultyGUI.Mode.Normal;
			TutorialMode.tutorialEnabled = false;
			state = State.Loading;

			Playtomic.Log.CustomMetric("DifficultySelectorMedium", TRACKING_NAME);
		}

		if ( HandleButton("DifficultySelectorHard", translator.Translate("hardGame"), difficultyStyle ) ) {
			DifficultyGUI.mainMode = DifficultyGUI.Mode.Hard;
			TutorialMode.tutorialEnabled = false;
			state = State.Loading;

			Playtomic.Log.CustomMetric("DifficultySelectorHard", TRACKING_NAME);
		}
	}




	bool HandleButton ( string identifier , string label , GUIStyle style ) {
		return buttonManager.HandleButton(identifier, label, style);
	}



	void FadeOutAndLoad() {
		// Setting Fading first stops Update from calling this again on the next frame.
		state = State.Fading;
		StartCoroutine("DoFadeOut");
	}

	IEnumerator DoFadeOut() {
		// for main camera
		Fader.Clear();
		// The main camera fade is not waited on. Only the GUI fade is, and both last one second,
		// so they end together before the load.
		Fader.FadeOut(1f);

		// for gui camera
		FaderOnGUI.Clear();
		yield return FaderOnGUI.FadeOut(1f);

		Debug.Log("Loading scene: " + nextSceneName);
		Application.LoadLevel(nextSceneName);
	}
}
