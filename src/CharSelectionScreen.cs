using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a grid-based screen for character selection
/// Supports: player and opponent selection, selected character highlights
/// </summary>
public class CharSelectionScreen : MonoBehaviour
{
	/// <summary>
	/// Current mode for character selection screen
	/// </summary>
	private enum SelectionMode
	{
		Player,
		Opponent,
		Ready
	}

	internal struct GridCellData
	{
		public string name;
		public int col;
		public int row;

		public GridCellData (string name, int col, int row)
		{
			this.name = name;
			this.col = col;
			this.row = row;
		}
	}

	private const string TRACKING_NAME = "ButtonsCharSelection";
	#region "EDITOR_VARIABLES"
	public ButtonManager buttonManager;
	public List<Texture2D> icons;
	public List<Texture2D> portraits;
	public Texture2D selected;
	public Texture2D background;
	public Texture2D topbarSpan;
	public Texture2D portraitBorder;
	public Texture2D iconHover;
	public Texture2D iconLocked;//101 x 101
	public Texture2D blackOverlay;
	public Texture2D topiconSound;
	public Texture2D topiconSettings;
	public Texture2D topiconMaxMin;
	public Texture2D dark;
	public Texture2D spinnyThing;
	public string[] characterNames;

	#region "styles"
	public GUIStyleAsset titleStyleAsset;
	public GUIStyleAsset titleOffStyleAsset;
	public GUIStyleAsset fighterNameStyleAsset;
	public GUIStyleAsset selectedCharStyleAsset;
	public GUIStyleAsset buttonStyleAsset;
	public GUIStyleAsset selectedNameStyleAsset;
	public GUIStyleAsset selectedNameUnlockStyleAsset;
	public GUIStyleAsset selectedBioStyleAsset;
	public GUIStyleAsset opponentsStyleAsset;
	public GUIStyleAsset tabButtonThingSelected;
	public GUIStyleAsset tabButtonThingNotSelected;
	private GUIStyle tabButtonThingSelectedCopiedStyle;
	private GUIStyle tabButtonThingUnselectedCopiedStyle;
	private GUIStyle playButtonPlaceholderStyle;
	private GUIStyle takenNameStyle;
	#endregion

	/**player1 select colour **/
	public Color p1Color_1 = Color.green;
	public Color p1Color_2 = Color.magenta;

	/**player2 select colour **/
	public Color p2Color_1 = Color.green;
	public Color p2Color_2 = Color.magenta;
	#endregion

	#region "VARIABLES"
	private bool fadingOut = false;

	private SharedGUI sharedGUI;

	//container for icons clean naming convention
	private Dictionary<string, Texture2D> iconDict = new Dictionary<string, Texture2D>();
	private Dictionary<string, Texture2D> portraitDict = new Dictionary<string, Texture2D>();

	//Container for each cell data, to avoid calculating the name of each cell
	private Dictionary<string, GridCellData> gridCellDict = new Dictionary<string, GridCellData>();

	//player names from intro screen
	private string playerCharName = string.Empty;
	private string cpuCharName = string.Empty;

	private static string _playerName = string.Empty;
	private static string _cpuName = string.Empty;

	//set player name
	public static string playerName {
		get {
			return _playerName;
		}
		set {
			_playerName = value;
		}
	}

	//set cpu name
	public static string cpuName {
		get {
			return _cpuName;
		}
		set {
			_cpuName = value;
		}
	}

	private float colorPhase;

	private string oldBottomInstruction = string.Empty;

	private string bottomInstruction = string.Empty;

	private SelectionMode selectionMode;
	private SelectionMode newSelectionMode;

	private string gameSceneName = "LoadingScene";

	Translator translator;
	private UnlocksData unlocksData;
	private GUIStyle buttonStyle;
	private GUIStyle blackTypeStyle;

	private float instructionAlpha;

	private bool hovering;
	#endregion

	/// <summary>
	/// Setup grids, styles and variables
	/// </summary>
	private void Awake ()
	{
		sharedGUI = Hierarchy.GetComponentWithTag<SharedGUI> ();
		buttonStyle = new GUIStyle (sharedGUI.buttonStyle.guiStyle);

		playerCharName = playerName;
		cpuCharName = cpuName;

		foreach (string characterName in characterNames) {
			// Each icon and portrait texture name must hold the lowercase character name after its
			// first underscore. A texture name with no underscore throws here, and a missing match
			// adds null, which later draws as nothing.
			Texture2D nameicon = icons.Find (i => i.name.Split ('_') [1] == characterName.ToLower ());
			Texture2D nameportrait = portraits.Find (p => p.name.Split ('_') [1] == characterName.ToLower ());

			// Dictionary.Add throws on a duplicate entry in characterNames, so every name in that
			// array must be unique.
			iconDict.Add (characterName, nameicon);
			portraitDict.Add (characterName, nameportrait);
		}

		blackTypeStyle = new GUIStyle (selectedCharStyleAsset.guiStyle);
		blackTypeStyle.normal.textColor = new Color (0.6f, 0.6f, 0.6f, 1f);

		playButtonPlaceholderStyle = new GUIStyle (selectedNameUnlockStyleAsset.guiStyle);
		playButtonPlaceholderStyle.alignment = TextAnchor.UpperLeft;

		takenNameStyle = new GUIStyle (fighterNameStyleAsset.guiStyle);
		takenNameStyle.normal.textColor = new Color (0.2f, 0.2f, 0.2f, 1f);

		FillGridCells ();
	}

	private void FillGridCells ()
	{
		// Cells are filled row by row. With 4 columns, index 6 lands at row 1, column 2, and the
		// same arithmetic in DrawCharSelection must keep agreeing with this layout.
		for (int i = 0; i < characterNames.Length; i++) {
			// The column count must be above zero, or the modulo below throws.
			int cols = Master2D.GetColumnCount ("CharSelectionGrid");
			int row = Mathf.FloorToInt (i / cols);
			int col = i % cols;

			string name = characterNames [i];

			GridCellData gridCellData = new GridCellData (name, col, row);

			gridCellDict.Add (name, gridCellData);
		}
	}

	/// <summary>
	/// Load the unlocks, set necessary styles, start subscribing buttons
	/// </summary>
	private IEnumerator Start ()
	{
		// OnGUI and Update stay off until WaitForDataAndSubscribe has subscribed the buttons,
		// because both read unlocksData, which is only created a few lines below.
		this.enabled = false;

		//show it so when we fade in it doesn't show it initially all faded out
		Fader.Maxxed ();
		// Both faders start fully covered so the screen fades in from black instead of flashing
		// its contents first.
		FaderOnGUI.Maxxed ();

		translator = Localization.GetTranslator ();
		unlocksData = new UnlocksData ();

		//STATISTICS
		WWW www = new WWW (Paths.ToPlatformURI ("api/unlocked"));
		// The coroutine waits here for the unlock request to finish before any unlock state is
		// read.
		yield return www;
		unlocksData.LoadFromWWW (www);

		tabButtonThingSelectedCopiedStyle = new GUIStyle (tabButtonThingSelected.guiStyle);//may be messing up styles from baked asset otherwise
		tabButtonThingUnselectedCopiedStyle = new GUIStyle (tabButtonThingNotSelected.guiStyle);

		StartCoroutine ("WaitForDataAndSubscribe");
		StartCoroutine ("Pulse");
	}

	/// <summary>
	/// waits until the character data has been loaded, 
	/// instantiate the icons and assign the character data to those icons,without it we can't click them/select them properly. Also subscribe buttons
	/// </summary>
	private IEnumerator WaitForDataAndSubscribe ()
	{
		// The wait ends only once results have been loaded. If they never arrive, the screen stays
		// disabled.
		while (unlocksData.results == null) {
			yield return null;
		}

		int row = Master2D.GetRowCount ("CharSelectionGrid");
		int col = Master2D.GetColumnCount ("CharSelectionGrid");
		int mugs = 0;

		for (int i = 0; i < row; i++) {
			for (int j = 0; j < col; j++) {
				// Only as many cells are subscribed as there are characters, so any spare grid
				// slots get no button.
				if (mugs < characterNames.Length) {
					HUDIcon.RectangleSettings hudirec = new HUDIcon.RectangleSettings ();
					hudirec.getRow = true;
					hudirec.getColumn = true;
					hudirec.useElement2D = true;
					hudirec.row = i;
					hudirec.column = j;
					hudirec.element2DName = "CharSelectionGrid";
					buttonManager.SubscribeButton (hudirec, SoundType.Normal);

					mugs++;
				}
			}
		}

		buttonManager.SubscribeButton ("ButtonPlay", SoundType.Normal);
		buttonManager.SubscribeButton ("TopBarTab1", SoundType.Normal);
		buttonManager.SubscribeButton ("TopBarTab2", SoundType.Normal);

		FaderOnGUI.FadeIn (0.5f);
		Fader.FadeIn (0.5f);

		// Re-enabling the component is what starts Update and OnGUI.
		this.enabled = true;
	}

	/// <summary>
	/// If our mode was changed then we also handle a button subscription delay
	/// </summary>
	private void Update ()
	{
		//FOR TESTING/DEMO ONLY - Let's click unlock all when holding down shift
		if (Input.GetKey (KeyCode.LeftShift) && Input.GetKeyUp (KeyCode.Alpha0)) {
			unlocksData.UnlockAll ();
		}

		// The tab buttons set newSelectionMode, and here it is applied on the next frame. DoToggle
		// is not started anywhere.
		if (selectionMode != newSelectionMode) {
			selectionMode = newSelectionMode;
		}

		// A change in the prompt text restarts its fade, and instructionAlpha drops to 0 and climbs back
		// up over 0.2 s.
		if (oldBottomInstruction != bottomInstruction) {
			StartCoroutine ("FadeOutIn");
		}

		oldBottomInstruction = bottomInstruction;
	}

	/// <summary>
	/// fade in fade out and set new text over the top
	/// </summary>
	private IEnumerator FadeOutIn ()
	{
		instructionAlpha = 0f;

		Timer t = new Timer (0.2f);
		while (t) {
			instructionAlpha = t.progress;
			yield return null;
		}
		instructionAlpha = 1f;
	}

	/// <summary>
	/// Handles transition from one selectionMode to the newSelectionMode
	/// You need two selection modes to be able to fade out the main part of the currently going on
	/// Then you set the new state and fade back in
	/// Unsubscribe buttons until done
	/// </summary>
	private IEnumerator DoToggle ()
	{		
		// The 0.1 s fade out, the 0.1 s pause and the 0.1 s fade in add up to about 0.3 s. The tab
		// buttons stay unsubscribed for that whole time so the mode cannot flip again
		// mid-transition.
		float fadeTime = 0.1f;

		//Fade out till mostly clear
		buttonManager.UnsubscribeButton ("TopBarTab1");
		buttonManager.UnsubscribeButton ("TopBarTab2");

		Fader.FadeOut (fadeTime);
		yield return FaderOnGUI.FadeOut (fadeTime);
		Fader.Maxxed ();
		FaderOnGUI.Maxxed ();

		//Wait briefly
		yield return new WaitForSeconds (0.1f);
		//Set new mode
		this.selectionMode = newSelectionMode;
		yield return null;

		//Fade back in
		Fader.FadeIn (fadeTime);
		yield return FaderOnGUI.FadeIn (fadeTime);
		FaderOnGUI.Clear ();
		Fader.Clear ();

		this.selectionMode = newSelectionMode;

		buttonManager.SubscribeButton ("TopBarTab1", SoundType.Normal);
		buttonManager.SubscribeButton ("TopBarTab2", SoundType.Normal);
	}

	/// <summary>
	/// Draw our sick shit, unlock background & title, character grid, buttons, and descriptions/check for button presses
	/// </summary>
	private void OnGUI ()
	{
		//DISPLAY THE LOADING THING MOTHERFUCKER
		if (unlocksData.results == null) {
			HUDIcon spinnyBoi = Hierarchy.GetComponentWithTag<HUDIcon> ("SpinnyThingy");
			spinnyBoi.transform.rotation *= Quaternion.AngleAxis (Time.deltaTime * 100, new Vector3 (0, 0, 1));

			return;
		}

		DrawTopBar ();

		// This is reset on every GUI event, and DrawCharSelection sets it again when a cell is
		// hovered. It keeps the welcome panel from covering a hover portrait.
		hovering = false;
		switch (this.selectionMode) {
		case SelectionMode.Player:
			DrawCharSelection (ref playerCharName);
			break;
		case SelectionMode.Opponent:
			DrawCharSelection (ref cpuCharName);
			break;
		default:
			break;
		}

		// The welcome panel shows only when nothing has been picked yet and nothing is hovered.
		if (String.IsNullOrEmpty (playerCharName) && String.IsNullOrEmpty (cpuCharName) && !hovering) {
			DrawWelcomePanel ();
		}

		DrawButtons ();
	}

	/// <summary>
	/// Handles the height of the header display rectangle, aswell as the buttons and playername
	/// </summary>
	private void DrawTopBar ()
	{
		//top bar
		GUI.DrawTexture (Master2D.Rectangle ("TopBarSpan"), topbarSpan);
		
		if (buttonManager.HandleButton("TopBarTab1", translator.Translate("choosePlayer").ToUpper(), selectionMode == SelectionMode.Player ? tabButtonThingSelectedCopiedStyle : tabButtonThingUnselectedCopiedStyle)) {
			newSelectionMode = SelectionMode.Player;
			Playtomic.Log.CustomMetric ("ChoosePlayerMode", TRACKING_NAME);
		}
		
		if (buttonManager.HandleButton("TopBarTab2", translator.Translate("chooseOpponent").ToUpper(), selectionMode == SelectionMode.Opponent ? tabButtonThingSelectedCopiedStyle : tabButtonThingUnselectedCopiedStyle)) {
			newSelectionMode = SelectionMode.Opponent;
			Playtomic.Log.CustomMetric ("ChooseOpponentMode", TRACKING_NAME);
		}
	}

	/// <summary>
	/// Every frame do this
	/// </summary>
	private IEnumerator Pulse ()
	{
		while (true) {
			float speed = 5f;
			// A speed of 5 rad/s gives a pulse period of 2π/5, about 1.26 s. The sine is then
			// mapped from -1..1 onto 0..1 for Color.Lerp.
			float t = (Time.timeSinceLevelLoad) * speed; 
			
			float sine = Mathf.Sin (t);
			
			colorPhase = (sine + 1) / 2;
			
			yield return null;
		}
	}

	/// <summary>
	/// There can be a period of time where, you will have a hover character portrait, a click character portrait, both player character portraits, and both player + opponent character portraits
	/// This function will do the additional draw that needs to be done to fill in that seemless transition
	/// </summary>
	private void DrawWelcomePanel ()
	{
		Color oldColor = GUI.color;
		
		GUI.DrawTexture (Master2D.Rectangle ("PortraitBorder"), portraitBorder);
		
		// A fixed character fills the portrait slot, so portraitDict must contain this key or the
		// lookup throws.
		string lookupName = "Thorin";
		
		Texture2D portrait = portraitDict [lookupName];
		string unlockString = translator.Translate (selectionMode == SelectionMode.Player ? "charSelect_choosePlayer" : "charSelect_chooseOpponent");
		
		GUI.DrawTexture (Master2D.Rectangle ("Portrait"), portrait);
		GUI.DrawTexture (Master2D.Rectangle ("Portrait"), dark);
		GUI.Label (Master2D.Rectangle ("SelectedName"), translator.Translate ("charSelect_welcome").ToUpper (), selectedNameStyleAsset.guiStyle);
		GUI.Label (Master2D.Rectangle ("Portrait"), unlockString, selectedNameUnlockStyleAsset.guiStyle);
		GUI.Label (Master2D.Rectangle ("SelectedBio"), translator.Translate ("charSelect_intro").ToUpper (), selectedBioStyleAsset.guiStyle);

		GUI.color = oldColor;
	}

	/// <summary>
	/// Draw the character names if they are not the opposite's same char name
	/// Draw the characters and darken those that are already gone
	/// Draw a highlight if it is selected
	/// </summary>
	/// <param name="pname">Name of selected character of current SelectionMode (player/opponent)</param>
	private void DrawCharSelection (ref string pname)
	{
		Color oldColor = GUI.color;

		//Character name to draw big portrait for
		string hoverName = string.Empty;

		//Both player and opponent have different selections
		string realSelectName = (selectionMode == SelectionMode.Player) ? playerCharName : cpuCharName;

		for (int i = 0; i < characterNames.Length; i++) {
			// While the screen fades out to load the match, the grid draws disabled so no further
			// picks are accepted.
			GUI.enabled = !fadingOut;

			int cols = Master2D.GetColumnCount ("CharSelectionGrid");
			int row = Mathf.FloorToInt (i / cols);
			int col = i % cols;

			Rect charSelectionGrid = Master2D.Rectangle ("CharSelectionGrid", col, row);
			string name = characterNames [i];

			GUI.color = oldColor;

			//grid button that supports "getElement2D" based on its locationID (hud needs: getRow, getColumn, useElement2D, set row & column, element2dName) and use material/texture
			Texture2D nameIcon = iconDict [name];

			string buttonName = "CharSelectionGrid(" + col + "," + row + ")";

			GUI.Button (charSelectionGrid, nameIcon, UnityEngine.GUIStyle.none);

			// A name label is drawn only on cells the other side has not taken. Taken cells get a
			// dimmed label from DrawBlackCell.
			if ((selectionMode == SelectionMode.Player && (name != cpuCharName)) || (selectionMode == SelectionMode.Opponent && (name != playerCharName))) {
				GUI.Label (charSelectionGrid, translator.Translate (name.ToLower ()).ToUpper (), fighterNameStyleAsset.guiStyle);
			}

			bool isUnlocked = !unlocksData.locked.Contains (name.ToLower ());

			Rect srcRect = charSelectionGrid;
			// The 81 x 82 box matches the icon area. The selection frame in DrawHighlightedCell is
			// 101 x 101, offset by -10, so it surrounds this box.
			srcRect.width = 81;
			srcRect.height = 82;
			
			if (!isUnlocked) {
				GUI.DrawTexture (srcRect, iconLocked);
			}
			
			//if hovering over a button, set hover object
			if (buttonManager.IsSelected (buttonName)) {
				hoverName = name;
			}
			
			bool isNotAlreadyChosen = false;
			
			if (selectionMode == SelectionMode.Opponent) {
				if (playerCharName != name) {
					isNotAlreadyChosen = true;
				}
			} else if (selectionMode == SelectionMode.Player) {
				if (cpuCharName != name) {
					isNotAlreadyChosen = true;
				}
			}
			
			//manual clicked selection
			if (buttonManager.WasClicked (buttonName)) {
				// Locked characters and the one the other side already chose can't be picked. A
				// rejected click leaves the current choice unchanged.
				if (isUnlocked && isNotAlreadyChosen) {
					// pname is a ref to playerCharName or cpuCharName, depending on which one the
					// caller passes, so this assignment changes that field directly.
					pname = name;//this is absolutely clunky as fuck
					
					//set highlight spot
					realSelectName = name;
				}
			}
		}
		
		if (!String.IsNullOrEmpty (hoverName) && gridCellDict.ContainsKey (hoverName)) {
			GridCellData cellData = gridCellDict [hoverName];
			DrawHoverCell (cellData);
		}
		
		//highlight player selection
		if (!String.IsNullOrEmpty (realSelectName) && gridCellDict.ContainsKey (realSelectName)) {
			GridCellData cellData = gridCellDict [realSelectName];
			DrawHighlightedCell (cellData);
		}
		
		// The character taken by the other side is drawn dimmed, on top of any hover or highlight
		// drawn above.
		if (selectionMode == SelectionMode.Opponent && gridCellDict.ContainsKey (playerCharName)) {//this opponent is == cell
			DrawBlackCell (gridCellDict [playerCharName]);
		}
		
		if (selectionMode == SelectionMode.Player && gridCellDict.ContainsKey (cpuCharName)) {
			DrawBlackCell (gridCellDict [cpuCharName]);
		}

		//CHARACTER PORTRAITS - clunky yes, but necessary for player readability of who is what
		if (!String.IsNullOrEmpty (hoverName)) {
			hovering = true;
		} else if (selectionMode == SelectionMode.Opponent) {
			if (!String.IsNullOrEmpty (cpuCharName)) {
				hoverName = cpuCharName;
			} else {
				hoverName = playerCharName;
			}
		} else {
			if (!String.IsNullOrEmpty (playerCharName)) {
				hoverName = playerCharName;
			} else {
				hoverName = cpuCharName;
			}
		}

		DrawBigPortrait (hoverName, pname);
	}

	private void DrawBlackCell (GridCellData cellData)
	{
		Rect cellRect = Master2D.Rectangle ("CharSelectionGrid", cellData.col, cellData.row);
		Rect miniRect = new Rect (cellRect);
		miniRect.width = 81;
		miniRect.height = 82;

		DrawChooserLabel (cellData);

		const float alpha = 1f;
		Color oldColor = GUI.color;
		Color midColor = new Color (1f, 1f, 1f, alpha);
		GUI.color = midColor;
		GUI.DrawTexture (miniRect, dark);
		GUI.color = oldColor;

		GUI.Label (cellRect, translator.Translate (cellData.name.ToLower ()).ToUpper (), takenNameStyle);
	}

	private void DrawHighlightedCell (GridCellData cellData)
	{
		Color oldColor = GUI.color;

		Rect cellRect = Master2D.Rectangle ("CharSelectionGrid", cellData.col, cellData.row);
		GUI.Label (cellRect, translator.Translate (cellData.name.ToLower ()).ToUpper (), fighterNameStyleAsset.guiStyle);

		cellRect.width = 81;
		cellRect.height = 82;
		// The frame colour pulses between the two colours of the side choosing (p1 for the player,
		// p2 for the opponent) as colorPhase moves through 0..1.
		GUI.color = selectionMode == SelectionMode.Player ? Color.Lerp (p1Color_1, p1Color_2, colorPhase) : Color.Lerp (p2Color_1, p2Color_2, colorPhase);
		GUI.DrawTexture (cellRect, iconHover);

		GUI.color = selectionMode == SelectionMode.Player ? Color.Lerp (p1Color_1, p1Color_2, colorPhase) : Color.Lerp (p2Color_1, p2Color_2, colorPhase);

		//Selected - who is choosing this guy
		Rect selectedRect = cellRect;
		selectedRect.x -= 10;
		selectedRect.y -= 10;
		selectedRect.width = 101;
		selectedRect.height = 101;
		GUI.DrawTexture (selectedRect, selected);

		Rect blackStuffRect = cellRect;
		blackStuffRect.x += 5;
		blackStuffRect.y += 57;
		blackStuffRect.width = 71;
		blackStuffRect.height = 21;
		GUI.DrawTexture (blackStuffRect, blackOverlay);

		string vsString = string.Empty;

		switch (this.selectionMode) {
		case SelectionMode.Player:
			vsString = translator.Translate ("player").ToUpper ();
			break;
		case SelectionMode.Opponent:
			vsString = translator.Translate ("opponent").ToUpper ();
			break;
		default:
			break;
		}
		
		if (!String.IsNullOrEmpty (vsString)) {
			GUI.Label (selectedRect, vsString, selectedCharStyleAsset.guiStyle);
		}

		GUI.color = oldColor;
	}

	/// <summary>
	/// Draw the black cells on already chosen characters
	/// </summary>
	/// <param name="cellData">Cell data</param>
	private void DrawChooserLabel (GridCellData cellData)
	{
		Rect cellRect = Master2D.Rectangle ("CharSelectionGrid", cellData.col, cellData.row);
		cellRect.width = 81;
		cellRect.height = 82;

		Rect selectedRect = cellRect;
		selectedRect.x -= 10;
		selectedRect.y -= 10;
		selectedRect.width = 101;
		selectedRect.height = 101;

		Rect blackStuffRect = cellRect;
		blackStuffRect.x += 5;
		blackStuffRect.y += 57;
		blackStuffRect.width = 71;
		blackStuffRect.height = 21;
		
		if (cellData.name == playerCharName) {
			GUI.Label (selectedRect, translator.Translate ("player").ToUpper (), blackTypeStyle);
		} else if (cellData.name == cpuCharName) {
			GUI.Label (selectedRect, translator.Translate ("opponent").ToUpper (), blackTypeStyle);
		}
	}

	/// <summary>
	/// Draw the hover background
	/// </summary>
	/// <param name="cellData"></param>
	private void DrawHoverCell (GridCellData cellData)
	{
		Rect cellRect = Master2D.Rectangle ("CharSelectionGrid", cellData.col, cellData.row);
		cellRect.width = 81;
		cellRect.height = 82;
		GUI.DrawTexture (cellRect, iconHover);
	}

	/// <summary>
	/// Draw the Big portrait for the hover selected character
	/// </summary>
	private void DrawBigPortrait (string hoverName, string pname)
	{
		Color oldColor = GUI.color;
		GUI.DrawTexture (Master2D.Rectangle ("PortraitBorder"), portraitBorder);
		// The hovered name wins over the current pick. Any name shown here must be a key of
		// portraitDict.
		string lookupName = (!String.IsNullOrEmpty (hoverName)) ? hoverName : pname;

		if (!String.IsNullOrEmpty (lookupName)) {
			Texture2D portrait = portraitDict [lookupName];
			string unlockString = GetUnlockString (lookupName);
			GUI.DrawTexture (Master2D.Rectangle ("Portrait"), portrait);

			//check for incomplete
			bool blockedToPlay = false;
			if ((selectionMode == SelectionMode.Opponent) && (playerCharName == lookupName)) {
				blockedToPlay = true;
			} else if ((selectionMode == SelectionMode.Player) && (cpuCharName == lookupName)) {
				blockedToPlay = true;
			}
			
			// A character the other side already holds shows a prompt to choose instead of unlock
			// hints, and it is drawn darkened.
			if (blockedToPlay) {
				string msg = selectionMode == SelectionMode.Player ? "charSelect_choosePlayer" : "charSelect_chooseOpponent";
				unlockString = translator.Translate (msg);
			}
			
			bool isLocked = unlocksData.locked.Contains (lookupName.ToLower ());
			if (isLocked || blockedToPlay) {
				GUI.DrawTexture (Master2D.Rectangle ("Portrait"), dark);
			}
			
			GUI.Label (Master2D.Rectangle ("SelectedName"), translator.Translate (lookupName.ToLower ()).ToUpper (), selectedNameStyleAsset.guiStyle);
			GUI.Label (Master2D.Rectangle ("Portrait"), unlockString, selectedNameUnlockStyleAsset.guiStyle);
			GUI.Label (Master2D.Rectangle ("SelectedBio"), translator.Translate ("bio_" + lookupName.ToLower ()).ToUpper (), selectedBioStyleAsset.guiStyle);
		}
		
		if (!String.IsNullOrEmpty(playerCharName) && !String.IsNullOrEmpty(cpuCharName)) {
			string playerName = translator.Translate (playerCharName.ToLower ());
			string cpuName = translator.Translate (cpuCharName.ToLower ());
			
			string vsString = playerName.ToUpper () + " " + translator.Translate ("vs") + " " + cpuName.ToUpper ();
			
			GUI.Label (Master2D.Rectangle ("TopBarRight"), vsString, opponentsStyleAsset.guiStyle);//"chars selected - click button to go to game"
		}


		GUI.enabled = !fadingOut;
		GUI.color = oldColor;
	}

	/// <summary>
	/// Get the string for the character requirements if the character is locked, replaces the locked text on the button
	/// </summary>
	/// <param name="dwarf">Dwarf name the requirements unlock</param>
	private string GetUnlockString (string dwarf)
	{
		// Names passed in are lowercased to match how unlocksData stores its entries.
		bool isLocked = unlocksData.locked.Contains (dwarf.ToLower ());
		
		//for dynamic help
		string[] names = unlocksData.MasterWhoToUnlock (dwarf.ToLower ());
		
		// Unlocked characters show no hint text.
		if (!isLocked) {
			return string.Empty;
		}
		
		//dynamic text button stuff
		string loginString = translator.Translate ("loginToUnlock");
		
		// With no names to master, the login hint is kept. One name fills <<1>>, and two or more
		// fill only the first two slots.
		if (names.Length > 0) {
			if (names.Length == 1) {
				loginString = translator.Translate ("masterDwarfToUnlock").Replace ("<<1>>", names [0]).ToUpper ();
			} else {//two names needed
				loginString = translator.Translate ("masterDwarvesToUnlock");
				loginString = loginString.Replace ("<<1>>", names [0]).ToUpper ();
				loginString = loginString.Replace ("<<2>>", names [1]).ToUpper ();
			}
		}
		
		return loginString;
	}

	private void DrawButtons ()
	{
		bool isReadyForGame;
		
		// The play button appears only once both the player and the opponent have been chosen.
		// Until then, a fading instruction is shown in its place.
		isReadyForGame = !String.IsNullOrEmpty(playerCharName) && !String.IsNullOrEmpty(cpuCharName);
		
		GUI.enabled = !fadingOut;

		if (!isReadyForGame) {
			string s = string.Empty;

			if (selectionMode == SelectionMode.Opponent) {
				if (String.IsNullOrEmpty(cpuCharName)) {
					s = translator.Translate ("charSelect_chooseOpponent");
				} else {
					//"t" message cannot be reused as two keys!
					string tOpponent = translator.Translate ("choosePlayer").ToUpper ();
					s = translator.TranslateReplace ("charSelect_nowChoosePlayer", new string[] {tOpponent});
				}
			}
			
			if (selectionMode == SelectionMode.Player) {	
				if (String.IsNullOrEmpty(playerCharName)) {
					s = translator.Translate ("charSelect_choosePlayer");
				} else {
					//"t" message cannot be reused as two keys!
					string tOpponent = translator.Translate ("chooseOpponent").ToUpper ();
					s = translator.TranslateReplace ("charSelect_nowChooseOpponent", new string[] {tOpponent});
				}
			}
			
			// Changing this text makes Update restart the fade, which drives instructionAlpha.
			bottomInstruction = s;
			
			Color oldColor = GUI.color;
			GUI.color = new Color (oldColor.r, oldColor.g, oldColor.b, instructionAlpha);
			GUI.Label (Master2D.Rectangle ("ButtonPlayPlaceholderText"), s, playButtonPlaceholderStyle);
			GUI.color = oldColor;
		} else {
			string playVS = translator.TranslateReplace ("charSelect_playButton", new string[] {playerCharName, cpuCharName}).ToUpper ();

			if (HandleButton ("ButtonPlay", playVS, buttonStyle)) {
				FadeOutAndLoad ();
				Playtomic.Log.CustomMetric ("ButtonPlay", TRACKING_NAME);
			}
		}
	}

	//proxy
	public bool HandleButton (string identifier, string label, GUIStyle style)
	{
		return buttonManager.HandleButton (identifier, label, style);
	}

	/// <summary>
	/// Do the fadeOutIn, set some properties needed by main menu for player & play
	/// </summary>
	private void FadeOutAndLoad ()
	{
		// The chosen names are stored in the static fields so the next scene can read them, and a
		// later visit to this screen starts with them preselected in Awake.
		playerName = playerCharName;
		cpuName = cpuCharName;

		//fade out screen or something
		StartCoroutine ("DoFadeOut");

		Playtomic.Log.LevelCounterMetric ("CharacterPlayed", playerName);
	}

	private IEnumerator DoFadeOut ()
	{
		// Setting this first disables every GUI control during the 1 s fade before the scene
		// changes.
		fadingOut = true;

		Fader.Clear ();
		Fader.FadeOut (1f);
		FaderOnGUI.Clear ();
		yield return FaderOnGUI.FadeOut (1f);

		Application.LoadLevel (gameSceneName);
	}
}
