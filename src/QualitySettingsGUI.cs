/*
 * Draws a quality panel with drop-down lists for anti-aliasing, vsync and terrain mode, and
 * toggles for bloom and sun shafts, all placed with Master2D rectangles. While hidden, the panel
 * shows only a SHOW button at the bottom of the screen. While open, it shows a HIDE button just
 * above it. On every frame the panel is open, the selected list indexes are written back to the
 * quality settings and the scene objects.
 */
using UnityEngine;

public class QualitySettingsGUI : MonoBehaviour
{
	public BloomAndLensFlares bloomFlares;
	public SunShafts sunShafts;

	GUIContent[] vsyncList;
	ComboBox vsyncControl;

	GUIContent[] aliasList;
	ComboBox aliasControl;

	GUIContent[] terrainList;
	ComboBox terrainControl;

	bool shown = false;

	GUIStyle listStyle = new GUIStyle();

	public GameObject terrainModel;
	public GameObject terrainTerrain;

	/// <summary>
	/// This value reaches QualitySettings only through the vsyncCount setter.
	/// </summary>
	int _vsync = 1;

	int antialiasing
	{
		get { return QualitySettings.antiAliasing; }
		set { QualitySettings.antiAliasing = value; }
	}

	int vsyncCount
	{
		get { return _vsync; }
		set
		{
			_vsync = value;
			// The value is pushed back into the combo box so the list and the setting stay in
			// step.
			vsyncControl.SelectedItemIndex = _vsync;
			QualitySettings.vSyncCount = _vsync;
		}
	}

	int _currentTerrain;
	int currentTerrain
	{
		get { return _currentTerrain; }
		set
		{
			_currentTerrain = value;
			// Index 1 is the Model entry in terrainList; any other index shows the terrain object
			// instead.
			if (value == 1)
			{
				terrainModel.SetActiveRecursively(true);
				terrainTerrain.SetActiveRecursively(false);
			}
			else
			{
				terrainModel.SetActiveRecursively(false);
				terrainTerrain.SetActiveRecursively(true);
			}
		}
	}

	void Start()
	{
		listStyle.normal.textColor = Color.white;
		listStyle.hover.background = listStyle.onHover.background = new Texture2D(2, 2);
		listStyle.padding.left = listStyle.padding.right = listStyle.padding.bottom = listStyle.padding.top = 4;

		vsyncList = new GUIContent[3];
		vsyncList[0] = new GUIContent("Don't Sync");
		vsyncList[1] = new GUIContent("Every Blank");
		vsyncList[2] = new GUIContent("Every 2nd");

		// This starting rect is replaced in OnGUI by a Master2D rectangle before each Show call.
		vsyncControl = new ComboBox(new Rect(50, 100, 100, 20), vsyncList[0], vsyncList, "button", "box", listStyle);

		aliasList = new GUIContent[3];
		aliasList[0] = new GUIContent("0x");
		aliasList[1] = new GUIContent("2x");
		aliasList[2] = new GUIContent("4x");

		aliasControl = new ComboBox(new Rect(50, 100, 100, 20), aliasList[0], aliasList, "button", "box", listStyle);

		terrainList = new GUIContent[2];
		terrainList[0] = new GUIContent("Terrain");
		terrainList[1] = new GUIContent("Model");

		terrainControl = new ComboBox(new Rect(50, 100, 100, 20), terrainList[0], terrainList, "button", "box", listStyle);
	}

	void OnGUI()
	{
		Rect panel = Master2D.Rectangle("QA_Box");
		if (shown == false)
		{
			Rect toggleRect = new Rect(panel.x, Screen.height - 20, panel.width, 20);
			if (GUI.Button(toggleRect, "SHOW"))
			{
				shown = true;
			}
			// Returning here skips the whole panel while it is hidden.
			return;
		}
		else
		{
			Rect toggleRect = new Rect(panel.x, panel.y - 20, panel.width, 20);
			if (GUI.Button(toggleRect, "HIDE"))
			{
				shown = false;
				// Hiding returns at once, so the controls are not drawn on the frame the panel
				// closes.
				return;
			}
		}

		GUI.Box(panel, string.Empty);

		int olddepth = GUI.depth;

		GUI.Label(Master2D.Rectangle("QA_Entry"), "AntiAliasing");

		aliasControl.rect = Master2D.Rectangle("QA_Tick");
		GUI.depth = 1000;
		// The list index is multiplied by two to give the sample count: index 0 gives 0, index 1
		// gives 2, and index 2 gives 4.
		antialiasing = aliasControl.Show() * 2;

		GUI.Label(Master2D.Rectangle("QA_VSync"), "VSync Count");
		GUI.depth = olddepth;

		vsyncControl.rect = Master2D.Rectangle("QA_VSync_pulldown");
		// The list index is used directly as the vsync count: Don't Sync is 0, Every Blank is 1,
		// and Every 2nd is 2.
		vsyncCount = vsyncControl.Show();

		GUI.Label(Master2D.Rectangle("QA_Terrain"), "TerrainMode");
		terrainControl.rect = Master2D.Rectangle("QA_Terrain_pulldown");
		// Because this runs on every frame the panel is open, the terrain objects are switched on
		// each of those frames, even when the selection is unchanged.
		currentTerrain = terrainControl.Show();

		Rect bloom = Master2D.Rectangle("QA_Bloom");
		Rect bloomTick = Master2D.Rectangle("QA_Bloom_Tick");
		GUI.Label(bloom, "Bloom enabled: ");
		bloomFlares.enabled = GUI.Toggle(bloomTick, bloomFlares.enabled, string.Empty);

		// The sun shafts row reuses the bloom rectangles, moved down by 30 pixels.
		bloom.y += 30;
		bloomTick.y += 30;
		GUI.Label(bloom, "SunShafts enabled: ");
		sunShafts.enabled = GUI.Toggle(bloomTick, sunShafts.enabled, string.Empty);
	}
}
